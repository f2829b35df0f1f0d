// Stand-in for the Unity engine: the player loop (messages by name, lifecycle, coroutines, destroys) and the entry the host and tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Finds and calls Unity messages by name, as the engine does, on any type up its hierarchy.</summary>
    public static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            cache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls the message if the object has it; an exception is logged, as the engine does, and the loop goes on.</summary>
        public static bool Invoke(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }
    }

    /// <summary>
    /// The engine's frame loop. Not a Unity type: the host and the tests drive the game through it
    /// (<see cref="RunFrames"/>, <see cref="RunSeconds"/>, <see cref="Reset"/>), and the other stand-ins hook into it.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this amount, where Unity measures real frame time.
        /// With the default fixedDeltaTime of 0.02, Step's accumulator gives 0, 1, 1, 1, 1, 1 fixed
        /// steps over the first six frames (0.0167 is too little, 0.0333 leaves 0.0133, and so on
        /// down to 0 at frame six), so five per six frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        class State { public bool awoken, enabledState, started; }
        static readonly Dictionary<Component, State> states = new Dictionary<Component, State>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Component> updaters = new List<Component>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly HashSet<SceneData> building = new HashSet<SceneData>();
        internal static bool buildingAsset;
        static float fixedAccumulator;

        /// <summary>Set by Application.Quit; the host's loop reads it.</summary>
        public static bool quitRequested;

        /// <summary>Input stand-ins update here, at the start of each frame.</summary>
        public static event Action onEarlyUpdate;
        /// <summary>Physics steps here, after each FixedUpdate.</summary>
        public static event Action onFixedStep;
        /// <summary>Runs after Update and the coroutines, before LateUpdate (tweens).</summary>
        public static event Action onUpdate;
        /// <summary>Runs after LateUpdate (camera brain and such).</summary>
        public static event Action onLateUpdate;
        /// <summary>Runs by Reset, so that each stand-in clears its own state.</summary>
        public static event Action onReset;

        // ---- host entry -----------------------------------------------------------------

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++) Step();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            RunFrames(frames);
        }

        /// <summary>Runs frames until the condition holds or the time (in frames of 1/60 s) runs out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = (int)Math.Round(maxSeconds / FrameTime);
            for (int i = 0; i < frames && !quitRequested; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Unloads every scene, drops every object and resets time, input and the other stand-ins.</summary>
        public static void Reset()
        {
            SceneManager.UnloadAllNow();
            foreach (var o in Object.live.ToArray())
                if (!(o is ScriptableObject)) o.destroyed = true;
            Object.live.RemoveAll(o => o.destroyed);
            states.Clear(); pendingStart.Clear(); updaters.Clear(); running.Clear(); destroyQueue.Clear();
            building.Clear(); buildingAsset = false;
            fixedAccumulator = 0; quitRequested = false;
            Time.ResetClock();
            Random.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
            EventSystems.EventSystem.ResetAll();
            onReset?.Invoke();
        }

        /// <summary>Objects created inside build are assets (prefabs): they belong to no scene and get no messages.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            bool prev = buildingAsset;
            buildingAsset = true;
            try { return build(); }
            finally { buildingAsset = prev; }
        }

        internal static bool IsBuilding(GameObject go) => go.isAsset || (go.sceneData != null && building.Contains(go.sceneData));

        // ---- the frame ------------------------------------------------------------------

        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            onEarlyUpdate?.Invoke();
            SceneManager.ProcessOperations();
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            int steps = 0;
            // At most 8 fixed steps run in one frame, and any leftover time is then dropped. For
            // example, at timeScale 20 a frame adds 0.333 s, but 8 steps use only 0.16 s, so fixed
            // time falls behind game time instead of catching up.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0 && steps < 8)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                Time.inFixed = true;
                Time.BeginFixed();
                foreach (var c in updaters.ToArray()) if (Active(c)) Messages.Invoke(c, "FixedUpdate");
                onFixedStep?.Invoke();
                Time.inFixed = false;
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
            }
            if (steps == 8) fixedAccumulator = 0;

            RunStarts();
            foreach (var c in updaters.ToArray()) if (Active(c)) Messages.Invoke(c, "Update");
            ResumeCoroutines(Coroutine.Wait.Frame);
            onUpdate?.Invoke();
            foreach (var c in updaters.ToArray()) if (Active(c)) Messages.Invoke(c, "LateUpdate");
            onLateUpdate?.Invoke();
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            ProcessDestroys();
        }

        static bool Active(Component c)
        {
            if (c.destroyed || c.gameObject == null || !c.gameObject.activeInHierarchy) return false;
            if (c is Behaviour b && !b.enabled) return false;
            return states.TryGetValue(c, out var s) && s.started;
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var c in batch)
                {
                    if (c.destroyed || !states.TryGetValue(c, out var s) || s.started) continue;
                    if (!c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
                    s.started = true;
                    Messages.Invoke(c, "Start");
                }
            }
        }

        // ---- lifecycle ------------------------------------------------------------------

        static State StateOf(Component c)
        {
            if (!states.TryGetValue(c, out var s)) states[c] = s = new State();
            return s;
        }

        static bool HasMessages(Type t) =>
            Messages.Find(t, "Update") != null || Messages.Find(t, "LateUpdate") != null || Messages.Find(t, "FixedUpdate") != null;

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (go.isAsset || IsBuilding(go) || !go.activeInHierarchy) return;
            Awaken(new[] { c });
        }

        /// <summary>Awake then OnEnable for every component in the now-active hierarchy that has not had them.</summary>
        internal static void ActivateHierarchy(GameObject root)
        {
            if (root.isAsset || IsBuilding(root) || !root.activeInHierarchy) return;
            var comps = root.Walk(false).SelectMany(g => g.components.ToArray()).ToList();
            Awaken(comps);
        }

        internal static void ActivateRoots(GameObject[] roots)
            => Awaken(roots.Where(r => r.activeInHierarchy).SelectMany(r => r.Walk(false)).SelectMany(g => g.components.ToArray()).ToList());

        static void Awaken(IEnumerable<Component> comps)
        {
            var list = comps.ToList();
            foreach (var c in list)
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
                var s = StateOf(c);
                if (s.awoken) continue;
                s.awoken = true;
                if (HasMessages(c.GetType())) updaters.Add(c);
                Messages.Invoke(c, "Awake");
            }
            foreach (var c in list)
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
                EnableComponent(c);
            }
        }

        internal static void EnableComponent(Component c)
        {
            if (c is Behaviour b && !b.enabled) return;
            var s = StateOf(c);
            if (!s.awoken)
            {
                if (!c.gameObject.activeInHierarchy || IsBuilding(c.gameObject)) return;
                Awaken(new[] { c });
                return;
            }
            if (s.enabledState) return;
            s.enabledState = true;
            Messages.Invoke(c, "OnEnable");
            if (!s.started && !pendingStart.Contains(c)) pendingStart.Add(c);
        }

        internal static void DisableComponent(Component c)
        {
            if (!states.TryGetValue(c, out var s) || !s.enabledState) return;
            s.enabledState = false;
            Messages.Invoke(c, "OnDisable");
        }

        internal static void DeactivateHierarchy(GameObject root)
        {
            foreach (var go in root.Walk(true).ToArray())
            {
                foreach (var c in go.components.ToArray())
                {
                    DisableComponent(c);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            DisableComponent(c);
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (states.TryGetValue(c, out var s) && s.awoken) Messages.Invoke(c, "OnDestroy");
            c.gameObject?.RemoveComponent(c);
            states.Remove(c);
            updaters.Remove(c);
            c.DestroyNowSilently();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) DeactivateHierarchy(go);
            foreach (var child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (states.TryGetValue(c, out var s) && s.awoken) Messages.Invoke(c, "OnDestroy");
                states.Remove(c);
                updaters.Remove(c);
                c.DestroyNowSilently();
            }
            var t = go.transform;
            t._parent?.children.Remove(t);
            go.sceneData?.roots.Remove(go);
            go.MarkDestroyed();
        }

        internal static void ScheduleDestroy(Object obj, float time) => destroyQueue.Add((obj, time));

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.time < 0 || d.time <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.time < 0 || d.time <= Time.time);
            foreach (var d in due)
                if (d.obj) d.obj.DestroyNow();
        }

        // ---- coroutines -----------------------------------------------------------------

        internal static void StartCoroutine(Coroutine co)
        {
            running.Add(co);
            co.Advance();
        }

        internal static void CoroutineEnded(Coroutine co)
        {
            running.Remove(co);
            co.owner?.coroutines?.Remove(co);
        }

        static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) { running.Remove(co); continue; }
                if (co.IsReady(phase)) co.Advance();
            }
        }
    }
}
