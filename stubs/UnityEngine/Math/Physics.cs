// Stand-in for Unity's UnityEngine.Physics, Ray, RaycastHit and LayerMask (plain .NET): rays and
// box casts are tested against the boxes of the active, enabled colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Ray {
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
    }

    public struct RaycastHit {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    [Serializable]
    public struct LayerMask {
        // Unity's built-in layers; other names get the next free index on first use.
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            int i = names.IndexOf(layerName);
            if (i >= 0)
                return i;
            if (names.Count >= 32)
                return -1;
            names.Add(layerName);
            return names.Count - 1;
        }

        public static int GetMask(params string[] layerNames) {
            int mask = 0;
            foreach (string n in layerNames) {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // Hits the nearest collider box the ray enters within maxDistance (a ray starting inside a box
        // does not hit it, as in Unity). direction need not be normalized.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
                return false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Live(layerMask)) {
                if (c.RayDistance(origin, dir, out float t) && t <= maxDistance && t < best) {
                    best = t;
                    hitInfo = new RaycastHit { point = origin + dir * t, distance = t, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // Sweeps the box (as its world axis-aligned box) along direction against the colliders' world
        // bounds. Colliders the box overlaps at the start are reported with distance 0 and point zero.
        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results,
            Quaternion orientation, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            Vector3 ext = Collider.WorldExtents(orientation, halfExtents);
            Vector3 dir = direction.normalized;
            int n = 0;
            foreach (Collider c in Live(layerMask)) {
                if (n >= results.Length)
                    break;
                Bounds b = c.bounds;
                b.extents += ext;
                if (!Slab(center, dir, b.min, b.max, out float tmin, out float tmax) || tmax < 0f || tmin > maxDistance)
                    continue;
                results[n++] = tmin <= 0f
                    ? new RaycastHit { point = Vector3.zero, distance = 0f, collider = c }
                    : new RaycastHit { point = center + dir * tmin, distance = tmin, collider = c };
            }
            return n;
        }

        static IEnumerable<Collider> Live(int layerMask) {
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    yield return c;
            }
        }

        // Ray o + t*d against the box lo..hi: the entry and exit t (either may be negative).
        internal static bool Slab(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float tmin, out float tmax) {
            tmin = float.NegativeInfinity;
            tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
                float h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
                if (Math.Abs(di) < 1e-12f) {
                    if (oi < l || oi > h)
                        return false;
                    continue;
                }
                float t1 = (l - oi) / di, t2 = (h - oi) / di;
                if (t1 > t2) {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax)
                    return false;
            }
            return true;
        }
    }
}
