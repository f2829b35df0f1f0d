// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, messages found by name).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject _go;

        internal void AttachTo(GameObject go) => _go = go;
        internal virtual void OnCloned(Component source) { }

        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;

        internal override string GetName() => _go != null ? _go.name : base.GetName();
        internal override void SetName(string value) { if (_go != null) _go.name = value; else base.SetName(value); }

        /// <summary>
        /// Compares the tag strings only, so a tag that is not defined just gives false here,
        /// unlike Unity, which reports an error for it.
        /// </summary>
        public bool CompareTag(string t) => _go.tag == t;

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => _go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => _go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => _go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => _go.SendMessage(methodName, options);

        internal override void DestroyNow()
        {
            // Destroying a Transform destroys its whole game object in this stub, unlike Unity,
            // which refuses to destroy a Transform component and logs an error instead.
            if (this is Transform) { Engine.DestroyGameObject(_go); return; }
            Engine.DestroyComponent(this);
        }

        internal void DestroyNowSilently() => base.DestroyNow();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        internal void CopyEnabledFrom(Behaviour b) => _enabled = b._enabled;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && !destroyed)
                {
                    if (value) Engine.EnableComponent(this);
                    else Engine.DisableComponent(this);
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            (coroutines ??= new List<Coroutine>()).Add(co);
            Engine.StartCoroutine(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
        }

        public void StopAllCoroutines()
        {
            if (coroutines == null) return;
            foreach (var c in coroutines.ToArray()) c.Stop();
            coroutines.Clear();
        }
    }
}
