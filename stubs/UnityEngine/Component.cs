// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke, messages found by name).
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

        public string tag { get => _go.tag; set => _go.tag = value; }
        public bool CompareTag(string t) => _go.tag == t;

        public T GetComponent<T>() => _go.GetComponent<T>();
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public Component GetComponent(string type) => _go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => _go.TryGetComponent(out component);
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => _go.GetComponents(results);
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t) => _go.GetComponentInChildren(t);
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => _go.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _go.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => _go.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => _go.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => _go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => _go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => _go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => _go.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _go.BroadcastMessage(methodName, value, options);

        internal override void DestroyNow()
        {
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
        internal List<Engine.InvokeEntry> invokes;

        public bool useGUILayout { get; set; }

        public static void print(object message) => Debug.Log(message);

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

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Messages.Call(this, methodName, value) as IEnumerator;
            if (routine == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var co = StartCoroutine(routine);
            if (co != null) co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null || coroutines == null) return;
            foreach (var c in coroutines.ToArray())
                if (c.root == routine) c.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            if (coroutines == null) return;
            foreach (var c in coroutines.ToArray())
                if (c.methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            if (coroutines == null) return;
            foreach (var c in coroutines.ToArray()) c.Stop();
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke()
        {
            invokes?.Clear();
        }

        public void CancelInvoke(string methodName) => invokes?.RemoveAll(i => i.method == methodName);
        public bool IsInvoking() => invokes != null && invokes.Count > 0;
        public bool IsInvoking(string methodName) => invokes != null && invokes.Exists(i => i.method == methodName);
    }
}
