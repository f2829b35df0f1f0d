// Stand-in for the Unity engine: scenes built in code by builders the host registers by name; loads and unloads as async operations.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are lists of root objects that host-registered builders fill. Load and unload
    /// requests queue callbacks, and ProcessOperations runs them on each call, keeping for a later
    /// call any that return false, such as a load held back by allowSceneActivation.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal class SceneData
    {
        static int _nextHandle = 1;
        public readonly int handle = _nextHandle++;
        public string name;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData _data;
        internal Scene(SceneData data) { _data = data; }
        internal SceneData data => _data;
        public string name => _data?.name;
        public bool isLoaded => _data != null && _data.isLoaded;
        public int handle => _data?.handle ?? 0;
        public bool IsValid() => _data != null && (SceneManager.IsListed(_data) || _data == SceneManager.dontDestroyScene);

        /// <summary>
        /// An invalid scene gives an empty array and an unloaded one still gives its roots, where
        /// Unity throws for a scene that is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
            => _data == null ? new GameObject[0] : _data.roots.Where(g => !g.destroyed && g.transform.parent == null).ToArray();

        public static bool operator ==(Scene a, Scene b) => a._data == b._data;
        public static bool operator !=(Scene a, Scene b) => a._data != b._data;
        public bool Equals(Scene o) => _data == o._data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<Func<bool>> pending = new List<Func<bool>>();
        internal static SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
        static SceneData _active;

        /// <summary>Host entry (not Unity's): the builder creates, in code, the objects the named scene holds.</summary>
        public static void RegisterBuilder(string sceneName, Action build) => builders[sceneName] = build;

        public static int sceneCount => scenes.Count;
        internal static bool IsListed(SceneData d) => scenes.Contains(d);

        internal static IEnumerable<GameObject> AllRoots()
            => scenes.Concat(new[] { dontDestroyScene }).SelectMany(s => s.roots.ToArray()).Where(g => !g.destroyed && g.transform.parent == null);

        /// <summary>Where a new object goes: the scene being built, else the active scene, else a first scene made on demand.</summary>
        internal static SceneData TargetSceneForNewObjects()
        {
            if (Engine.building.Count > 0) return Engine.building.Last();
            if (_active == null || !scenes.Contains(_active))
            {
                _active = scenes.FirstOrDefault(s => s.isLoaded);
                if (_active == null)
                {
                    _active = new SceneData { name = "Untitled", isLoaded = true };
                    scenes.Add(_active);
                }
            }
            return _active;
        }

        public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));

        internal static void MoveToDontDestroy(GameObject go)
        {
            go.sceneData?.roots.Remove(go);
            go.AssignScene(dontDestroyScene);
            if (!dontDestroyScene.roots.Contains(go)) dontDestroyScene.roots.Add(go);
        }

        // ---- load / unload ------------------------------------------------------------------

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>The scene is listed at once (not loaded) and built at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            var data = new SceneData { name = sceneName };
            // An unregistered name only logs here and still lists the scene, which is later built
            // empty, where Unity does not load it.
            if (!builders.ContainsKey(sceneName))
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            scenes.Add(data);
            pending.Add(() =>
            {
                if (!op.allowSceneActivation) return false;
                if (mode == LoadSceneMode.Single)
                    foreach (var s in scenes.ToArray()) if (s != data) Unload(s);
                Build(data);
                if (mode == LoadSceneMode.Single || _active == null || !scenes.Contains(_active)) _active = data;
                op.Complete();
                return true;
            });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        /// <summary>The scene's roots are destroyed at once; the operation completes on the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.data == null || !scenes.Contains(scene.data))
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation();
            // Roots are destroyed at once here, and even the last loaded scene may be unloaded,
            // which Unity refuses.
            Unload(scene.data);
            pending.Add(() => { op.Complete(); return true; });
            return op;
        }

        static void Unload(SceneData data)
        {
            scenes.Remove(data);
            foreach (var go in data.roots.ToArray()) if (!go.destroyed) Engine.DestroyGameObject(go);
            data.roots.Clear();
            data.isLoaded = false;
            if (_active == data) _active = scenes.FirstOrDefault(s => s.isLoaded);
        }

        static void Build(SceneData data)
        {
            Engine.building.Add(data);
            try
            {
                if (builders.TryGetValue(data.name, out var build)) build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.building.Remove(data);
            }
            data.isLoaded = true;
            Engine.ActivateRoots(data.roots.ToArray());
        }

        internal static void ProcessOperations()
        {
            var ops = pending.ToArray();
            pending.Clear();
            foreach (var op in ops) if (!op()) pending.Add(op);
        }

        internal static void UnloadAllNow()
        {
            pending.Clear();
            foreach (var s in scenes.ToArray()) Unload(s);
            foreach (var go in dontDestroyScene.roots.ToArray()) if (!go.destroyed) Engine.DestroyGameObject(go);
            dontDestroyScene.roots.Clear();
            _active = null;
        }
    }
}
