// Stand-in for Unity's UnityEngine.Collider and BoxCollider (plain .NET): a collider is a box in its
// transform's space; a trigger collider sends OnTriggerEnter when its box starts to overlap another.
using System.Collections.Generic;

namespace UnityEngine {
    // A Behaviour here (Unity's is a Component with enabled) so that the frame loop runs its Update.
    public class Collider : Behaviour {
        public bool isTrigger { get; set; }

        internal virtual Vector3 BoxCenter => Vector3.zero;
        internal virtual Vector3 BoxSize => Vector3.one;

        // The world axis-aligned box around the collider's box.
        public Bounds bounds {
            get {
                Transform t = transform;
                Vector3 s = t.lossyScale;
                Vector3 c = t.position + t.rotation * Vector3.Scale(BoxCenter, s);
                return new Bounds { center = c, extents = WorldExtents(t.rotation, Vector3.Scale(BoxSize * 0.5f, s)) };
            }
        }

        internal static Vector3 WorldExtents(Quaternion rot, Vector3 half) {
            Vector3 ax = rot * new Vector3(half.x, 0f, 0f), ay = rot * new Vector3(0f, half.y, 0f), az = rot * new Vector3(0f, 0f, half.z);
            return new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
        }

        // Distance along the normalized world ray at which it enters the (rotated, scaled) box.
        internal bool RayDistance(Vector3 origin, Vector3 dir, out float t) {
            t = 0f;
            Transform tr = transform;
            Vector3 s = tr.lossyScale;
            if (s.x == 0f || s.y == 0f || s.z == 0f)
                return false;
            Quaternion inv = Quaternion.Inverse(tr.rotation);
            Vector3 o = inv * (origin - tr.position), d = inv * dir;
            o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z);
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            Vector3 half = BoxSize * 0.5f;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            if (!Physics.Slab(o, d, BoxCenter - half, BoxCenter + half, out float tmin, out float tmax) || tmin < 0f)
                return false;
            t = tmin;
            return true;
        }

        // Overlapping pairs (both orders) with the last frame they were seen overlapping.
        static readonly Dictionary<(Collider, Collider), int> touching = new Dictionary<(Collider, Collider), int>();

        static Collider() { Engine.Resetting += touching.Clear; }

        void Update() {
            if (!isTrigger)
                return;
            int frame = Time.frameCount;
            Bounds mine = bounds;
            foreach (Collider other in Object.FindObjectsOfType<Collider>()) {
                if (other == this || other.gameObject == gameObject || !other.enabled || !other.gameObject.activeInHierarchy)
                    continue;
                if (!mine.Intersects(other.bounds))
                    continue;
                bool was = touching.TryGetValue((this, other), out int seen) && seen >= frame - 1;
                touching[(this, other)] = touching[(other, this)] = frame;
                if (!was) {
                    gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
                    other.gameObject.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
                }
            }
            if (touching.Count > 512) {
                foreach (var key in new List<(Collider, Collider)>(touching.Keys)) {
                    if (touching[key] < frame - 1)
                        touching.Remove(key);
                }
            }
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 BoxCenter => center;
        internal override Vector3 BoxSize => size;
    }
}
