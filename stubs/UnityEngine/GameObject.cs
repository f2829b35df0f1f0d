// Stand-in for the Unity engine: GameObject with active state, tag, layer, scene, components and Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        Transform _transform;
        bool _activeSelf = true;
        internal SceneData sceneData;
        internal bool isAsset;
        /// <summary>
        /// Any string is stored as the tag, unlike Unity, whose tag setter throws a UnityException
        /// for a tag not defined in the project; CompareTag below then only tests plain string
        /// equality.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer, unlike Unity, whose layer setter rejects values outside 0
        /// to 31 with an error.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false)
        {
            AssignScene(Engine.buildingAsset ? null : SceneManager.TargetSceneForNewObjects());
            isAsset = Engine.buildingAsset;
            if (!isAsset) sceneData?.roots.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool bare)
        {
            this.name = name;
            _transform = new Transform();
            AttachComponent(_transform);
        }

        internal Transform ReplaceTransformWithRect()
        {
            var old = _transform;
            var rt = new RectTransform();
            components[0] = rt;
            rt.AttachTo(this);
            rt.CopyLocal(old);
            rt._parent = old._parent;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (var child in old.children) child._parent = rt;
            old.DestroyNowSilently();
            _transform = rt;
            return rt;
        }

        internal void AttachComponent(Component c)
        {
            if (c is Transform && components.Count > 0) return;
            components.Add(c);
            c.AttachTo(this);
        }

        public GameObject gameObject => this;
        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (var t = _transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf) return false;
                return true;
            }
        }

        public Scene scene => new Scene(sceneData);

        internal void AssignScene(SceneData scene)
        {
            sceneData = scene;
            foreach (var child in _transform.children) child.gameObject.AssignScene(scene);
        }

        internal void SetActiveSilently(bool value) => _activeSelf = value;

        public void SetActive(bool value)
        {
            if (destroyed || _activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool nowActive = activeInHierarchy;
            if (wasActive == nowActive) return;
            if (nowActive) Engine.ActivateHierarchy(this);
            else Engine.DeactivateHierarchy(this);
        }

        public bool CompareTag(string t) => tag == t;

        // ---- components ----------------------------------------------------------------

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (_transform is RectTransform) return _transform;
                return ReplaceTransformWithRect();
            }
            var c = (Component)Activator.CreateInstance(type);
            AttachComponent(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && typeof(Component).IsAssignableFrom(rt) && !rt.IsAbstract && GetComponent(rt) == null) AddComponent(rt);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void RemoveComponent(Component c) => components.Remove(c);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var go in Walk(includeInactive))
            {
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = _transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && !isAsset) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }

        /// <summary>This object and its descendants, depth first; inactive ones (and below) only when asked.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
            yield return this;
            foreach (var child in _transform.children.ToArray())
            {
                if (!includeInactive && !child.gameObject._activeSelf) continue;
                foreach (var g in child.gameObject.Walk(includeInactive)) yield return g;
            }
        }

        // ---- messages ----------------------------------------------------------------

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour) any |= Messages.Invoke(c, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        // ---- find ----------------------------------------------------------------

        /// <summary>Active objects only; a name with '/' is a path from a root.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            if (path.Contains("/"))
            {
                var parts = path.Split('/');
                foreach (var root in SceneManager.AllRoots())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var root in SceneManager.AllRoots())
                foreach (var go in root.Walk(false))
                    if (go.name == name) return go;
            return null;
        }

        internal override void DestroyNow() => Engine.DestroyGameObject(this);
        internal void MarkDestroyed() => base.DestroyNow();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
