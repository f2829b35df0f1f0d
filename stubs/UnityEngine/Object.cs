// Stand-in for the Unity engine: Object with Unity's null semantics, Destroy at the end of the frame, Instantiate as a deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Object and ScriptableObject. Each object gets a rising id and joins the
    /// shared live list, and a destroyed flag makes it compare equal to null. Destroy queues the
    /// object through Engine, while DestroyImmediate removes it at once. FindObjectsOfType filters
    /// the live list. Instantiate copies a GameObject hierarchy field by field through reflection,
    /// then uses a source-to-copy map to repoint references to objects inside the copy before it
    /// places and activates the new root.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int _nextId = 1;
        internal static readonly List<Object> live = new List<Object>();

        readonly int _id;
        string _name = "";
        internal bool destroyed;
        internal bool destroyPending;
        public HideFlags hideFlags;

        public Object()
        {
            _id = _nextId++;
            live.Add(this);
        }

        public int GetInstanceID() => _id;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value ?? "";

        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !this);
        public override int GetHashCode() => _id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Destroy ------------------------------------------------------------------------

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { Engine.ScheduleDestroy(obj, Time.time + t); return; }
            obj.destroyPending = true;
            Engine.ScheduleDestroy(obj, -1f);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so an asset is destroyed like any
        /// other object. Unity instead refuses to destroy an asset and logs an error unless this
        /// argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
            live.Remove(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go = go.transform.root.gameObject;
            SceneManagement.SceneManager.MoveToDontDestroy(go);
        }

        // ---- Find -----------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);

        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (var o in live.ToArray())
            {
                if (o.destroyed || !type.IsInstanceOfType(o)) continue;
                if (o is Component c)
                {
                    if (c.gameObject.isAsset) continue;
                    if (!includeInactive && (!c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled))) continue;
                }
                else if (o is GameObject g)
                {
                    if (g.isAsset || (!includeInactive && !g.activeInHierarchy)) continue;
                }
                result.Add(o);
            }
            return result.ToArray();
        }

        // ---- Instantiate ------------------------------------------------------------------------

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            var copy = (T)Clone(original, parent, instantiateInWorldSpace, null, null);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, true, position, rotation);

        public static Object Instantiate(Object original) => Clone(original, null, true, null, null);

        static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copySo = (ScriptableObject)CloneFields(so, new Dictionary<Object, Object>(), true);
                copySo.name = so.name + "(Clone)";
                return copySo;
            }
            GameObject srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var newRoot = CloneHierarchy(srcGo.transform, map);
            newRoot.gameObject.name = srcGo.name + "(Clone)";
            // remap fields of every copied component now that the whole hierarchy exists
            foreach (var pair in map.ToArray())
                if (pair.Value is Component comp && !(comp is Transform))
                    RemapFields(comp, map);
            Vector3 srcPos = srcGo.transform.position;
            Quaternion srcRot = srcGo.transform.rotation;
            var scene = parent != null ? parent.gameObject.sceneData : SceneManagement.SceneManager.TargetSceneForNewObjects();
            newRoot.gameObject.AssignScene(scene);
            if (parent != null)
            {
                newRoot.SetParent(parent, false);
                if (worldSpace && position == null)
                {
                    newRoot.position = srcPos;
                    newRoot.rotation = srcRot;
                }
            }
            if (position != null) newRoot.position = position.Value;
            if (rotation != null) newRoot.rotation = rotation.Value;
            Engine.ActivateHierarchy(newRoot.gameObject);
            return map[original];
        }

        static Transform CloneHierarchy(Transform src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.gameObject.name, true);
            go.tag = src.gameObject.tag;
            go.layer = src.gameObject.layer;
            go.SetActiveSilently(src.gameObject.activeSelf);
            map[src.gameObject] = go;
            Transform t = go.transform;
            if (src is RectTransform srcRt)
            {
                t = go.ReplaceTransformWithRect();
                var rt = (RectTransform)t;
                rt.CopyRectFrom(srcRt);
            }
            t.localPosition = src.localPosition;
            t.localRotation = src.localRotation;
            t.localScale = src.localScale;
            map[src] = t;
            foreach (var c in src.gameObject.components)
            {
                if (c is Transform) continue;
                var copy = (Component)CloneFields(c, map, false);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (var child in src.children.ToArray())
            {
                var childCopy = CloneHierarchy(child, map);
                childCopy.SetParent(t, false);
            }
            return t;
        }

        internal static Object CloneFields(Object src, Dictionary<Object, Object> map, bool remapNow)
        {
            var copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(src.GetType());
            copy.InitCopy();
            for (var type = src.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                    f.SetValue(copy, f.GetValue(src));
                }
            }
            copy.name = src.name;
            copy.hideFlags = src.hideFlags;
            if (copy is Behaviour cb && src is Behaviour sb) cb.CopyEnabledFrom(sb);
            if (copy is Component comp) comp.OnCloned(src as Component);
            return copy;
        }

        void InitCopy()
        {
            typeof(Object).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, _nextId++);
            _name = "";
            live.Add(this);
        }

        static void RemapFields(object target, Dictionary<Object, Object> map, int depth = 0)
        {
            if (depth > 8) return;
            for (var type = target.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    var value = f.GetValue(target);
                    var mapped = RemapValue(value, map, depth);
                    // A struct comes back as the same box with its fields remapped, so it is written back too.
                    if (!ReferenceEquals(mapped, value) || (value != null && value.GetType().IsValueType && !value.GetType().IsPrimitive && !value.GetType().IsEnum))
                        f.SetValue(target, mapped);
                }
            }
        }

        static object RemapValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return value;
                case Delegate d:
                    {
                        // A listener on an object of the copied hierarchy calls the copy, as Unity's persistent listeners do.
                        Delegate result = null;
                        foreach (var one in d.GetInvocationList())
                            result = Delegate.Combine(result, one.Target is Object target && map.TryGetValue(target, out var mt)
                                ? Delegate.CreateDelegate(one.GetType(), mt, one.Method) : one);
                        return result;
                    }
                case Array arr:
                    {
                        var et = arr.GetType().GetElementType();
                        if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return arr.Clone();
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map, depth + 1), i);
                        return copy;
                    }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) copy.Add(RemapValue(item, map, depth + 1));
                        return copy;
                    }
            }
            var t = value.GetType();
            if (!t.IsPrimitive && !t.IsEnum && t.IsSerializable && t.Namespace?.StartsWith("System") != true)
            {
                object copy;
                if (t.IsValueType) copy = value;
                else
                {
                    copy = t.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                }
                RemapFields(copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type);
            so.name = "";
            Messages.Invoke(so, "Awake");
            Messages.Invoke(so, "OnEnable");
            return so;
        }

        internal override void DestroyNow()
        {
            Messages.Invoke(this, "OnDisable");
            Messages.Invoke(this, "OnDestroy");
            base.DestroyNow();
        }
    }
}
