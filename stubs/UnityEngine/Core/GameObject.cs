// Stand-in for Unity's UnityEngine.GameObject (plain .NET; nothing is drawn): components, activation, tags, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal int sceneHandle;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components) : this(name, true) {
            Engine.Register(this);
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool bare) {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.CurrentHandle;
            tr = new Transform();
            tr.gameObject = this;
            this.components.Add(tr);
        }

        public Transform transform { get { return tr; } }
        internal void ReplaceTransform(Transform t) { components[components.IndexOf(tr)] = t; tr = t; }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here. Unity throws when the tag is set to a name that is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here. Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get { return !isAsset && !destroyed && active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was) Engine.HierarchyActivationChanged(this, !was);
        }
        /// <summary>
        /// A plain string comparison here. Unity also logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) {
                if (type.IsInstanceOfType(tr)) return tr;
                var t = (Transform)Activator.CreateInstance(type, true);
                t.gameObject = this;
                t.TakeOver(tr);
                Engine.ComponentAdded(t);
                return t;
            }
            // Only m_Type0 of each RequireComponent is added here. Unity's attribute can name up
            // to three types and adds each one that is absent.
            foreach (var req in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)ChildrenComponents(typeof(T), includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return ChildrenComponents(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type) { return ParentComponents(type, false).FirstOrDefault(); }

        internal IEnumerable<GameObject> Tree() {
            yield return this;
            foreach (var child in tr.children.ToArray())
                foreach (var g in child.gameObject.Tree()) yield return g;
        }
        IEnumerable<Component> ChildrenComponents(Type type, bool includeInactive) {
            foreach (var g in Tree())
                if (includeInactive || g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
        }
        IEnumerable<Component> ParentComponents(Type type, bool includeInactive) {
            for (var t = tr; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components)
                        if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            bool any = false;
            foreach (var c in components.ToArray())
                if (Engine.SendMessageTo(c, methodName, value)) any = true;
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
