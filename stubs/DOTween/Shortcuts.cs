// Stand-in for DOTween: the value tweens (float, vector, axis, colour, alpha, rotation, punch, shake, jump) and the Transform/RectTransform shortcuts.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Builds the tweeners the shortcuts return; each captures its start value when the tween starts.</summary>
    internal static class TweenPlugins
    {
        static float Snap(float v, bool snap) => snap ? (float)Math.Round(v) : v;
        static Vector3 Snap(Vector3 v, bool snap) => snap ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

        static float GetAxis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        static Vector3 SetAxis(Vector3 v, int axis, float f) { if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f; return v; }

        public static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snap)
        {
            float start = 0;
            return new Tweener(target, duration)
            {
                startup = () => start = get(),
                render = (e, inc) => set(Snap(start + (end - start) * (e + inc), snap)),
            };
        }

        public static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snap)
        {
            Vector3 start = default;
            return new Tweener(target, duration)
            {
                startup = () => start = get(),
                render = (e, inc) => set(Snap(Vector3.LerpUnclamped(start, end, e + inc), snap)),
            };
        }

        /// <summary>One axis of a vector; the other axes are read each frame, so two axis tweens on one vector both run.</summary>
        public static Tweener Axis(object target, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration, bool snap)
        {
            float start = 0;
            return new Tweener(target, duration)
            {
                startup = () => start = GetAxis(get(), axis),
                render = (e, inc) => set(SetAxis(get(), axis, Snap(start + (end - start) * (e + inc), snap))),
            };
        }

        public static Tweener Color(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            Color start = default;
            return new Tweener(target, duration)
            {
                startup = () => start = get(),
                render = (e, inc) => set(UnityEngine.Color.LerpUnclamped(start, end, e + inc)),
            };
        }

        /// <summary>Alpha only; the colour's other channels are read each frame.</summary>
        public static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            float start = 0;
            return new Tweener(target, duration)
            {
                startup = () => start = get().a,
                render = (e, inc) => { var c = get(); c.a = start + (end - start) * (e + inc); set(c); },
            };
        }

        /// <summary>Euler rotation: Fast takes the shortest way per axis, FastBeyond360 the whole way, the Add modes add the angles around world or local axes.</summary>
        public static Tweener Rotation(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration, RotateMode mode)
        {
            Quaternion startQ = Quaternion.identity;
            Vector3 startE = default, change = default;
            return new Tweener(target, duration)
            {
                startup = () =>
                {
                    startQ = get();
                    startE = startQ.eulerAngles;
                    switch (mode)
                    {
                        case RotateMode.Fast:
                            var d = end - startE;
                            change = new Vector3(Mathf.DeltaAngle(0, d.x), Mathf.DeltaAngle(0, d.y), Mathf.DeltaAngle(0, d.z));
                            break;
                        case RotateMode.FastBeyond360: change = end - startE; break;
                        default: change = end; break;
                    }
                },
                render = (e, inc) =>
                {
                    float f = e + inc;
                    switch (mode)
                    {
                        case RotateMode.WorldAxisAdd: set(Quaternion.Euler(change * f) * startQ); break;
                        case RotateMode.LocalAxisAdd: set(startQ * Quaternion.Euler(change * f)); break;
                        default: set(Quaternion.Euler(startE + change * f)); break;
                    }
                },
            };
        }

        public static Tweener Quat(object target, Func<Quaternion> get, Action<Quaternion> set, Quaternion end, float duration)
        {
            Quaternion start = Quaternion.identity;
            return new Tweener(target, duration)
            {
                startup = () => start = get(),
                render = (e, inc) => set(Quaternion.SlerpUnclamped(start, end, e)),
            };
        }

        /// <summary>
        /// A path of offsets from the start value, in equal segments, the tween's ease applied within each segment;
        /// the last point is the start itself, so a punch or shake ends where it began.
        /// </summary>
        static Tweener OffsetPath(object target, Func<Vector3> get, Action<Vector3> set, float duration, bool snap, Func<Vector3[]> makePoints)
        {
            Vector3 start = default;
            Vector3[] points = null;
            Tweener tw = null;
            tw = new Tweener(target, duration)
            {
                rawPosition = true,
                startup = () => { start = get(); points = makePoints(); },
                render = (u, inc) =>
                {
                    int n = points.Length;
                    float x = Mathf.Clamp01(u) * n;
                    int seg = Math.Min((int)x, n - 1);
                    float f = tw.Eased(x - seg);
                    Vector3 from = seg == 0 ? Vector3.zero : points[seg - 1];
                    set(Snap(start + Vector3.LerpUnclamped(from, points[seg], f), snap));
                },
            };
            return tw;
        }

        static int Segments(int vibrato, float duration) => Math.Max(2, (int)(vibrato * duration));

        /// <summary>Out to the punch, then back and forth past the start (scaled by elasticity), weaker each time, back to the start.</summary>
        public static Tweener Punch(object target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity, bool snap)
        {
            elasticity = Mathf.Clamp01(elasticity);
            return OffsetPath(target, get, set, duration, snap, () =>
            {
                int n = Segments(vibrato, duration);
                var pts = new Vector3[n];
                for (int i = 0; i < n - 1; i++)
                {
                    float strength = (n - 1 - i) / (float)(n - 1);
                    pts[i] = punch * strength * (i % 2 == 0 ? 1f : -elasticity);
                }
                return pts;
            });
        }

        /// <summary>Random offsets in the XY plane, each roughly opposite the last (within randomness degrees), fading if asked, back to the start.</summary>
        public static Tweener Shake(object target, Func<Vector3> get, Action<Vector3> set, float duration, float strength, int vibrato, float randomness, bool snap, bool fadeOut)
        {
            return OffsetPath(target, get, set, duration, snap, () =>
            {
                int n = Segments(vibrato, duration);
                var pts = new Vector3[n];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 0; i < n - 1; i++)
                {
                    if (i > 0) angle = angle - 180f + UnityEngine.Random.Range(-randomness, randomness);
                    float mag = strength * (fadeOut ? (n - 1 - i) / (float)(n - 1) : 1f);
                    float rad = angle * Mathf.Deg2Rad;
                    pts[i] = new Vector3((float)Math.Cos(rad) * mag, (float)Math.Sin(rad) * mag, 0f);
                }
                return pts;
            });
        }

        /// <summary>
        /// A sequence that moves to end: x and z linearly, y from start to end (OutQuad) plus numJumps arcs of jumpPower.
        /// </summary>
        public static Sequence Jump(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float jumpPower, int numJumps, float duration, bool snap)
        {
            numJumps = Math.Max(1, numJumps);
            Vector3 start = default;
            var move = new Tweener(target, duration)
            {
                rawPosition = true,
                startup = () => start = get(),
                render = (u, inc) =>
                {
                    float jumps = u * numJumps;
                    float s = jumps - (float)Math.Floor(jumps);
                    if (u >= 1f) s = 0f;
                    float baseY = start.y + (end.y - start.y) * (-u * (u - 2f));
                    var p = new Vector3(start.x + (end.x - start.x) * u, baseY + jumpPower * 4f * s * (1f - s), start.z + (end.z - start.z) * u);
                    set(Snap(p, snap));
                },
            };
            var seq = DOTween.Sequence();
            seq.target = target;
            seq.Append(move);
            return seq;
        }
    }

    /// <summary>Shortcuts on Transform, RectTransform and any Component (kill and complete by target).</summary>
    public static class ShortcutExtensions
    {
        // ---- by target ---------------------------------------------------------------------

        /// <summary>Kills the tweens on this component (completing them first if asked).</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        /// <summary>Sends the tweens on this component to their end.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false) => DOTween.Complete(target, withCallbacks);

        // ---- Transform: position ---------------------------------------------------------

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Axis(target, () => target.position, v => target.position = v, 0, endValue, duration, snapping);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Axis(target, () => target.position, v => target.position = v, 1, endValue, duration, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping);

        /// <summary>Jumps (world position) to endValue; returns a Sequence, as DOTween does.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => TweenPlugins.Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration, snapping);

        // ---- Transform: rotation ---------------------------------------------------------

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenPlugins.Rotation(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenPlugins.Rotation(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => TweenPlugins.Quat(target, () => target.rotation, q => target.rotation = q, endValue, duration);

        // ---- Transform: scale --------------------------------------------------------------

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => TweenPlugins.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => TweenPlugins.Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration, false);

        // ---- Transform: punch and shake (local values, back to the start at the end) --------------

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
            => TweenPlugins.Punch(target, () => target.localPosition, v => target.localPosition = v, punch, duration, vibrato, elasticity, snapping);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => TweenPlugins.Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity, false);

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => TweenPlugins.Punch(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), punch, duration, vibrato, elasticity, false);

        /// <summary>
        /// The Shake path in this stub always sets z to 0, so the shake only moves in the XY plane.
        /// DOTween's DOShakePosition with a float strength also shakes along z.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => TweenPlugins.Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, randomness, snapping, fadeOut);

        // ---- RectTransform -------------------------------------------------------------------

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => TweenPlugins.Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 0, endValue, duration, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => TweenPlugins.Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 1, endValue, duration, snapping);

        /// <summary>Jumps the anchored position to endValue; returns a Sequence, as DOTween does.</summary>
        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => TweenPlugins.Jump(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, jumpPower, numJumps, duration, snapping);
    }
}
