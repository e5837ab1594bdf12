// Stand-in for Unity's UnityEngine.Transform (plain .NET; nothing is drawn): hierarchy and world/local math.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = new Vector3(0, 0, 0);
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = new Vector3(1, 1, 1);

        internal void TakeOver(Transform old) {
            parentTr = old.parentTr;
            children.AddRange(old.children);
            foreach (var c in children) c.parentTr = this;
            if (parentTr != null) parentTr.children[parentTr.children.IndexOf(old)] = this;
            localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
            gameObject.ReplaceTransform(this);
            old.destroyed = true;
        }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        internal Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        /// <summary>
        /// There is no cycle check: Unity refuses a parent that is this transform or one of its
        /// descendants, while this stub accepts it.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == parentTr) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            int oldRootHandle = root.gameObject.sceneHandle;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = p;
            if (p != null) p.children.Add(this);
            else gameObject.sceneHandle = oldRootHandle;
            if (worldPositionStays) {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : new Vector3(1, 1, 1);
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (gameObject.activeInHierarchy != wasActive) Engine.HierarchyActivationChanged(gameObject, !wasActive);
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 position {
            get { return parentTr != null ? parentTr.TransformPoint(localPos) : localPos; }
            set { localPos = parentTr != null ? parentTr.InverseTransformPoint(value) : value; }
        }
        public Quaternion rotation {
            get { return parentTr != null ? parentTr.rotation * localRot : localRot; }
            set { localRot = parentTr != null ? Quaternion.Inverse(parentTr.rotation) * value : value; }
        }
        public Vector3 lossyScale {
            get { return parentTr != null ? Mul(parentTr.lossyScale, localScl) : localScl; }
        }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
        public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }

        internal Vector3 TransformPoint(Vector3 p) {
            Vector3 v = localPos + localRot * Mul(localScl, p);
            return parentTr != null ? parentTr.TransformPoint(v) : v;
        }
        internal Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 v = parentTr != null ? parentTr.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        internal Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 translation, Space relativeTo) {
            position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
        }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo) {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
    }
}
