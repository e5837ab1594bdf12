// Replacement for the Lean.Pool library (LeanPool.Spawn / Despawn), written from its callers in src/.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool {
    public static class LeanPool {
        static readonly Dictionary<GameObject, LeanGameObjectPool> pools = new Dictionary<GameObject, LeanGameObjectPool>();
        static readonly Dictionary<GameObject, LeanGameObjectPool> links = new Dictionary<GameObject, LeanGameObjectPool>();

        public static GameObject Spawn(GameObject prefab) {
            return Spawn(prefab, prefab.transform.localPosition, prefab.transform.localRotation, null);
        }

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null) {
            LeanGameObjectPool pool;
            if (!pools.TryGetValue(prefab, out pool) || pool == null) {
                pool = new GameObject(prefab.name + " Pool").AddComponent<LeanGameObjectPool>();
                pools[prefab] = pool;
                Prune();
            }
            GameObject clone = pool.Take();
            if (clone == null) clone = Object.Instantiate(prefab);
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            links[clone] = pool;
            // Activation is all a clone gets: no spawn or despawn notice reaches its components,
            // while Lean Pool's pool by default calls IPoolable OnSpawn and OnDespawn.
            clone.SetActive(true);
            return clone;
        }

        public static void Despawn(Component clone, float delay = 0f) {
            if (clone != null) Despawn(clone.gameObject, delay);
        }

        public static void Despawn(GameObject clone, float delay = 0f) {
            if (clone == null) return;
            LeanGameObjectPool pool;
            if (!links.TryGetValue(clone, out pool) || pool == null) {
                links.Remove(clone);
                Debug.LogWarning("LeanPool.Despawn: " + clone.name + " was not spawned from a pool; destroying it");
                Object.Destroy(clone);
            } else if (delay > 0f) {
                pool.DespawnLater(clone, delay);
            } else {
                links.Remove(clone);
                pool.Put(clone);
            }
        }

        static void Prune() {
            var dead = new List<GameObject>();
            foreach (var pair in links) {
                if (pair.Key == null || pair.Value == null) dead.Add(pair.Key);
            }
            foreach (var key in dead) links.Remove(key);
            dead.Clear();
            foreach (var pair in pools) {
                if (pair.Key == null || pair.Value == null) dead.Add(pair.Key);
            }
            foreach (var key in dead) pools.Remove(key);
        }
    }

    // Holds one prefab's despawned copies, inactive, under its own GameObject, and counts down
    // delayed despawns each frame.
    public class LeanGameObjectPool : MonoBehaviour {
        readonly Stack<GameObject> despawned = new Stack<GameObject>();
        readonly Dictionary<GameObject, float> delayed = new Dictionary<GameObject, float>();

        internal GameObject Take() {
            while (despawned.Count > 0) {
                GameObject clone = despawned.Pop();
                if (clone != null) return clone;
            }
            return null;
        }

        internal void Put(GameObject clone) {
            delayed.Remove(clone);
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
            despawned.Push(clone);
        }

        internal void DespawnLater(GameObject clone, float delay) {
            delayed[clone] = delay;
        }

        void Update() {
            if (delayed.Count == 0) return;
            var due = new List<GameObject>();
            var keys = new List<GameObject>(delayed.Keys);
            foreach (var clone in keys) {
                float left = delayed[clone] - Time.deltaTime;
                if (left <= 0f) due.Add(clone);
                else delayed[clone] = left;
            }
            foreach (var clone in due) {
                delayed.Remove(clone);
                LeanPool.Despawn(clone);
            }
        }
    }
}
