// Stand-in for DOTween: Tween, Tweener and Sequence, stepped each frame on Engine.onUpdate (delay, loops, ease, callbacks, kill, complete).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>A tween or sequence. Control it with the TweenExtensions / TweenSettingsExtensions methods.</summary>
    public abstract class Tween
    {
        public object id;
        public object target { get; internal set; }
        public float timeScale = 1f;
        public TweenCallback onComplete;

        internal float duration, delay, delayElapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.Unset;
        internal AnimationCurve easeCurve;
        internal float easeOvershoot = 1.70158f, easePeriod;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal bool isIndependentUpdate;
        internal bool active = true, isPlaying = true, isComplete, startupDone;
        internal Sequence parent;
        internal readonly int createdFrame;
        internal double elapsed;

        internal Tween()
        {
            createdFrame = Time.frameCount;
            TweenManager.Add(this);
        }

        internal bool infinite => loops < 0;
        /// <summary>Time of all loops (no delay); infinite for loops -1.</summary>
        internal double loopsDuration => duration <= 0f ? 0 : infinite ? double.PositiveInfinity : (double)duration * loops;

        /// <summary>Captures the start values (once, when the tween first renders).</summary>
        internal abstract void Startup();
        /// <summary>Shows the tween at linear position u (0..1, already flipped for yoyo) of loop number loop.</summary>
        internal abstract void Apply(float u, int loop, bool callbacks);

        internal float Eased(float u)
        {
            var e = easeType == Ease.Unset && easeCurve == null ? (this is Sequence ? Ease.Linear : DOTween.defaultEaseType) : easeType;
            return EaseFunctions.Evaluate(e, easeCurve, u, easeOvershoot, easePeriod);
        }

        /// <summary>Goes to a time within the loops (0..loopsDuration) and, with callbacks, fires complete.</summary>
        internal void Render(double time, bool callbacks)
        {
            if (!startupDone) { startupDone = true; Startup(); }
            double full = loopsDuration;
            if (time < 0) time = 0;
            if (time > full) time = full;
            elapsed = time;
            bool wasComplete = isComplete;
            bool done = !infinite && time >= full - 1e-5;
            int loop; float u;
            if (done) { loop = Math.Max(0, loops - 1); u = 1f; }
            else if (duration <= 0f) { loop = 0; u = 1f; }
            else
            {
                loop = (int)(time / duration);
                u = (float)((time - loop * (double)duration) / duration);
            }
            isComplete = done;
            bool backwards = loopType == LoopType.Yoyo && (loop & 1) == 1;
            Apply(backwards ? 1f - u : u, loop, callbacks);
            if (!callbacks) return;
            if (done && !wasComplete && active && isComplete)
            {
                if (parent == null) isPlaying = false;
                TweenManager.Fire(onComplete);
            }
        }

        /// <summary>One frame of a root tween: the delay first, then the loops.</summary>
        internal void Update(float dt)
        {
            if (!active || !isPlaying) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - 1e-6f) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Render(elapsed + dt, true);
            if (active && isComplete && autoKill) DoKill(false);
        }

        internal void DoComplete()
        {
            if (!active || parent != null || infinite || isComplete) return;
            delayElapsed = delay;
            Render(loopsDuration, true);
            if (active && isComplete && autoKill) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete) { DoComplete(); if (!active) return; }
            active = false;
            isPlaying = false;
            OnKilled();
        }

        /// <summary>Ends the tween without callbacks (its target is gone, or the engine was reset).</summary>
        internal void KillSilently()
        {
            active = false;
            isPlaying = false;
            OnKilled();
        }

        internal virtual void OnKilled() { }

        internal void DoRewind(bool includeDelay)
        {
            if (!active || parent != null) return;
            if (startupDone) Render(0, false);
            OnRewound();
            elapsed = 0;
            isComplete = false;
            isPlaying = false;
            if (includeDelay) delayElapsed = 0;
        }

        internal virtual void OnRewound() { }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (!active || parent != null) return;
            if (changeDelayTo >= 0) delay = changeDelayTo;
            DoRewind(includeDelay);
            isPlaying = true;
        }
    }

    /// <summary>A tween of one value (or a path of values) from its start to its end.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        /// <summary>Sets the value at eased position e (plus the loop number for Incremental loops).</summary>
        internal Action<float, int> render;
        /// <summary>The render gets the linear position and eases on its own (punch and shake paths ease each segment).</summary>
        internal bool rawPosition;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal override void Startup() => startup?.Invoke();

        internal override void Apply(float u, int loop, bool callbacks)
            => render?.Invoke(rawPosition ? u : Eased(u), loopType == LoopType.Incremental ? loop : 0);
    }

    /// <summary>Tweens placed on one timeline that is played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        struct Item { public float start; public Tween tween; }

        readonly List<Item> items = new List<Item>();
        double prevTime = -1;
        int prevLoop;

        internal Sequence() { }

        internal float end => duration;

        internal void AddTween(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this || startupDone) return;
            t.parent = this;
            if (t.infinite) t.loops = 1;
            items.Add(new Item { start = at, tween = t });
            duration = Math.Max(duration, at + (float)(t.delay + t.loopsDuration));
        }

        internal override void Startup() { }

        internal override void Apply(float u, int loop, bool callbacks)
        {
            if (loop != prevLoop && loopType == LoopType.Restart)
            {
                for (int i = items.Count - 1; i >= 0; i--) RewindItem(items[i]);
                prevTime = -1;
            }
            prevLoop = loop;
            double p = Eased(u) * duration;
            if (p >= prevTime)
                for (int i = 0; i < items.Count; i++) RenderItem(items[i], p, callbacks);
            else
                for (int i = items.Count - 1; i >= 0; i--) RenderItem(items[i], p, callbacks);
            prevTime = p;
        }

        void RenderItem(Item it, double p, bool callbacks)
        {
            var t = it.tween;
            if (!t.active || (t.target is UnityEngine.Object o && !o)) return;
            double local = p - it.start - t.delay;
            if (local < 0)
            {
                if (t.startupDone && (t.elapsed > 0 || t.isComplete)) t.Render(0, false);
                return;
            }
            if (t.isComplete && local >= t.loopsDuration) return;
            t.Render(local, callbacks);
        }

        void RewindItem(Item it)
        {
            var t = it.tween;
            if (t != null && t.active && t.startupDone) t.Render(0, false);
        }

        internal override void OnRewound()
        {
            prevTime = -1;
            prevLoop = 0;
        }

        internal override void OnKilled()
        {
            foreach (var it in items)
                if (it.tween != null) it.tween.KillSilently();
        }
    }

    /// <summary>Owns the live root tweens and steps them once a frame after Update and the coroutines.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.onUpdate += Update;
            Engine.onReset += Clear;
        }

        internal static void Add(Tween t) => tweens.Add(t);

        /// <summary>Live tweens that no sequence owns.</summary>
        internal static List<Tween> Roots()
        {
            var list = new List<Tween>();
            foreach (var t in tweens) if (t.active && t.parent == null) list.Add(t);
            return list;
        }

        static void Update()
        {
            if (tweens.Count == 0) return;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null || t.createdFrame == Time.frameCount) continue;
                if (t.target is UnityEngine.Object o && !o) { t.KillSilently(); continue; }
                float dt = (t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * t.timeScale;
                try { t.Update(dt); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween's target or getter failed (" + e.GetType().Name + ": " + e.Message + "); the tween was killed.");
                    t.KillSilently();
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        static void Clear()
        {
            foreach (var t in tweens.ToArray()) t.KillSilently();
            tweens.Clear();
        }

        /// <summary>Calls a tween callback; an exception in it is logged and the tween goes on, as DOTween's safe mode does.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }
    }
}
