// Stand-in for the Unity engine: coroutines and their yield instructions, and Time with fixed 1/60 s frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double _until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (_until < 0) _until = Time.realtimeD + waitTime;
                if (Time.realtimeD + 1e-6 < _until) return true;
                _until = -1;
                return false;
            }
        }
        public override void Reset() => _until = -1;
    }

    /// <summary>
    /// Only isDone is modelled here. There is no progress, priority or completed event as on
    /// Unity's AsyncOperation, and isDone turns true only once Complete is called.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        bool _done;
        public bool isDone => _done;
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            if (_done) return;
            _done = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, FixedUpdate, EndOfFrame }

        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _waitingOn;
        Wait _phase;
        double _resumeAt;
        int _yieldFrame;
        int _yieldFixed;
        bool _yieldInFixed;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            _stack.Push(root);
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            Engine.CoroutineEnded(this);
        }

        internal bool IsReady(Wait phase)
        {
            if (done || phase != _phase) return false;
            switch (phase)
            {
                case Wait.EndOfFrame: return true;
                case Wait.FixedUpdate: return Time.fixedSteps > _yieldFixed || (_yieldInFixed && Time.fixedSteps == _yieldFixed);
            }
            if (Time.frameCount <= _yieldFrame) return false;
            switch (_waitingOn)
            {
                case WaitForSeconds _: return Time.timeD + 1e-5 >= _resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        internal void Advance()
        {
            int guard = 0;
            while (!done)
            {
                // Unity has no such limit and would hang on a coroutine that keeps yielding nested
                // work without ever waiting. Here, after 100000 MoveNext calls in one Advance, it
                // logs an error and parks the coroutine for one frame.
                if (++guard > 100000)
                {
                    Debug.LogError("Coroutine ran 100000 steps without waiting a frame; it waits one now.");
                    WaitFrame(null);
                    return;
                }
                var top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var y = top.Current;
                switch (y)
                {
                    case null: WaitFrame(null); return;
                    case WaitForSeconds w:
                        _resumeAt = Time.timeD + w.seconds;
                        WaitFrame(w);
                        return;
                    case WaitForFixedUpdate _:
                        _phase = Wait.FixedUpdate; _waitingOn = y; _yieldFixed = Time.fixedSteps; _yieldInFixed = Time.inFixed;
                        return;
                    case WaitForEndOfFrame _:
                        _phase = Wait.EndOfFrame; _waitingOn = y;
                        return;
                    case Coroutine c:
                        if (c.done || c == this) continue;
                        WaitFrame(c);
                        return;
                    case AsyncOperation op:
                        WaitFrame(op);
                        return;
                    case CustomYieldInstruction cy:
                        if (!cy.keepWaiting) continue;
                        WaitFrame(cy);
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    default:
                        WaitFrame(null);
                        return;
                }
            }
        }

        void WaitFrame(object on)
        {
            _phase = Wait.Frame;
            _waitingOn = on;
            _yieldFrame = Time.frameCount;
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledD, realtimeD, fixedD;
        static float _deltaTime, _unscaledDeltaTime;
        internal static bool inFixed;
        internal static int fixedSteps;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;

        public static float time => inFixed ? (float)fixedD : (float)timeD;
        public static float deltaTime => inFixed ? fixedDeltaTime : _deltaTime;
        public static float unscaledDeltaTime => _unscaledDeltaTime;
        public static float unscaledTime => (float)unscaledD;
        public static double realtimeSinceStartupAsDouble => realtimeD;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            _unscaledDeltaTime = Engine.FrameTime;
            _deltaTime = Math.Min(Engine.FrameTime, maximumDeltaTime) * timeScale;
            timeD += _deltaTime;
            unscaledD += _unscaledDeltaTime;
            // realtimeSinceStartup advances by the same fixed frame time as unscaled time instead
            // of reading the wall clock as Unity does, so WaitForSecondsRealtime counts simulated
            // frames, not elapsed real time.
            realtimeD += _unscaledDeltaTime;
        }

        internal static void BeginFixed()
        {
            fixedSteps++;
            fixedD += fixedDeltaTime;
        }

        internal static void ResetClock()
        {
            timeD = unscaledD = realtimeD = fixedD = 0;
            _deltaTime = _unscaledDeltaTime = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f;
            inFixed = false; fixedSteps = 0; frameCount = 0;
        }
    }
}
