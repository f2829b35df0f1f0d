// Stand-in for DOTween: the DOTween statics (To, Sequence, Kill, Complete) and the settings and control extensions of a tween.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        internal const bool defaultAutoKill = true;
        internal const Ease defaultEaseType = Ease.OutQuad;

        /// <summary>Tweens any float through its getter and setter.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => TweenPlugins.Float(null, () => getter(), x => setter(x), endValue, duration, false);

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills the tweens whose target or id is targetOrId (completing them first if asked); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Roots())
                if (Matches(t, targetOrId) && t.active) { t.DoKill(complete); n++; }
            return n;
        }

        /// <summary>Sends the tweens whose target or id is targetOrId to their end (not those with infinite loops); returns how many.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Roots())
                if (Matches(t, targetOrId) && t.active && !t.isComplete && !t.infinite) { t.DoComplete(); n++; }
            return n;
        }

        static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null) return false;
            return ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null) return t;
            t.easeType = ease;
            t.easeCurve = null;
            return t;
        }

        /// <summary>Eases by the curve, its time axis scaled to the tween (0 .. the last key's time).</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t == null) return t;
            t.easeType = Ease.INTERNAL_Custom;
            t.easeCurve = animCurve;
            return t;
        }

        /// <summary>Loop count (-1 = infinite); set before the tween starts.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, t == null ? LoopType.Restart : t.loopType);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.parent != null) return t;
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        /// <summary>true: the tween runs on unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t == null) return t;
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t == null) return t;
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t) { s?.AddTween(s.end, t); return s; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isComplete && t.parent == null) t.isPlaying = true;
            return t;
        }

        /// <summary>Back to the start values and plays again (with the delay again unless includeDelay is false).</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) => t?.DoRestart(includeDelay, changeDelayTo);

        /// <summary>To the end value, firing onComplete (no effect with infinite loops).</summary>
        public static void Complete(this Tween t) => t?.DoComplete();

        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);

        /// <summary>For a coroutine: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => t == null ? null : new TweenWait(t, false);

        /// <summary>For a coroutine: waits until the tween is killed.</summary>
        public static CustomYieldInstruction WaitForKill(this Tween t) => t == null ? null : new TweenWait(t, true);

        sealed class TweenWait : CustomYieldInstruction
        {
            readonly Tween tween;
            readonly bool untilKilled;
            public TweenWait(Tween tween, bool untilKilled) { this.tween = tween; this.untilKilled = untilKilled; }
            public override bool keepWaiting => untilKilled ? tween.active : tween.active && !tween.isComplete;
        }
    }
}
