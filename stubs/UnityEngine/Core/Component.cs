// Stand-in for Unity's Component, Behaviour and MonoBehaviour (plain .NET; nothing is drawn).
using System;
using System.Collections;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject go;
        internal bool awoken, enabledSent, started;
        internal int addedFrame = -1;

        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        internal virtual bool EnabledSelf { get { return true; } }

        public bool CompareTag(string tag) { return go.CompareTag(tag); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component {
        internal bool enabledField = true;
        public bool enabled {
            get { return enabledField; }
            set {
                if (enabledField == value) return;
                enabledField = value;
                Engine.EnabledChanged(this);
            }
        }
        internal override bool EnabledSelf { get { return enabledField; } }
    }

    /// <summary>
    /// Only Invoke, CancelInvoke by name and StartCoroutine(IEnumerator) exist here. Unity's
    /// MonoBehaviour also has InvokeRepeating, CancelInvoke(), StopCoroutine, StopAllCoroutines and
    /// StartCoroutine(string).
    /// </summary>
    public class MonoBehaviour : Behaviour {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }
}
