// Stand-in for DOTween: the Ease, LoopType and RotateMode enums and the ease functions (Penner's formulas, Back overshoot 1.70158).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash,
        INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    /// <summary>Maps a linear position 0..1 to the eased position (may leave 0..1 for Back and Elastic).</summary>
    internal static class EaseFunctions
    {
        const float HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        public static float Evaluate(Ease ease, AnimationCurve curve, float t, float overshoot, float period)
        {
            if (curve != null && (ease == Ease.INTERNAL_Custom || ease == Ease.Unset))
            {
                float len = curve.length > 0 ? curve[curve.length - 1].time : 1f;
                return curve.Evaluate(t * (len > 0 ? len : 1f));
            }
            float s = overshoot;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return Pow(t - 1f, 3) + 1f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InQuart: return Pow(t, 4);
                case Ease.OutQuart: return 1f - Pow(1f - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(-2f * t + 2f, 4) / 2f;
                case Ease.InQuint: return Pow(t, 5);
                case Ease.OutQuint: return 1f - Pow(1f - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16f * Pow(t, 5) : 1f - Pow(-2f * t + 2f, 5) / 2f;
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return t < 0.5f ? 0.5f * Pow(2f, 20f * t - 10f) : 0.5f * (2f - Pow(2f, -20f * t + 10f));
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? -0.5f * ((float)Math.Sqrt(1f - 4f * t * t) - 1f)
                                    : 0.5f * ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InOutBack:
                    {
                        float s2 = s * 1.525f, u = 2f * t;
                        if (u < 1f) return 0.5f * (u * u * ((s2 + 1f) * u - s2));
                        u -= 2f;
                        return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
                    }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : OutBounce(2f * t - 1f) * 0.5f + 0.5f;
                case Ease.InElastic: return Elastic(t, s, period, 0);
                case Ease.OutElastic: return Elastic(t, s, period, 1);
                case Ease.InOutElastic: return Elastic(t, s, period, 2);
                // This stub ignores the period for every Flash ease and only counts flashes from
                // the overshoot. In DOTween, the period, from -1 to 1, sets how each flash eases
                // in or out.
                case Ease.Flash: return Flash(t, s);
                case Ease.InFlash: return Flash(t * t, s);
                case Ease.OutFlash: return Flash(-t * (t - 2f), s);
                case Ease.InOutFlash: return Flash(t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f, s);
                case Ease.INTERNAL_Zero: return 1f;
                default: return -t * (t - 2f); // Unset without a curve: OutQuad, DOTween's default
            }
        }

        static float Pow(float a, float b) => (float)Math.Pow(a, b);

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        /// <summary>mode 0 = in, 1 = out, 2 = in-out; amplitude below 1 is taken as 1, period 0 as 0.3 (0.45 for in-out).</summary>
        static float Elastic(float t, float amplitude, float period, int mode)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            float p = period > 0f ? period : (mode == 2 ? 0.45f : 0.3f);
            float a = amplitude, s;
            if (a < 1f) { a = 1f; s = p / 4f; }
            else s = p / TwoPi * (float)Math.Asin(1f / a);
            if (mode == 0) { t -= 1f; return -(a * Pow(2f, 10f * t) * (float)Math.Sin((t - s) * TwoPi / p)); }
            if (mode == 1) return a * Pow(2f, -10f * t) * (float)Math.Sin((t - s) * TwoPi / p) + 1f;
            t = t * 2f - 1f;
            if (t < 0f) return -0.5f * (a * Pow(2f, 10f * t) * (float)Math.Sin((t - s) * TwoPi / p));
            return a * Pow(2f, -10f * t) * (float)Math.Sin((t - s) * TwoPi / p) * 0.5f + 1f;
        }

        /// <summary>Back and forth between start and end, one flash per rounded overshoot; an even count ends at the start.</summary>
        static float Flash(float t, float overshoot)
        {
            int n = Math.Max(1, (int)Math.Round(overshoot));
            if (t >= 1f) return n % 2 == 1 ? 1f : 0f;
            float x = t * n;
            int step = (int)x;
            float f = x - step;
            return step % 2 == 0 ? f : 1f - f;
        }
    }
}
