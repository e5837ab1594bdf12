// Stand-in for Unity's UnityEngine.AI navigation (plain .NET; no mesh is baked: an agent walks a straight line on the ground plane).
namespace UnityEngine.AI {
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }

    public sealed class NavMeshObstacle : Behaviour {
        public NavMeshObstacleShape shape;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool carving;
        public float carvingMoveThreshold = 0.1f;
        public float carvingTimeToStationary = 0.5f;
        public bool carveOnlyStationary = true;
    }

    public sealed class OffMeshLink : Behaviour {
        public Transform startTransform;
        public Transform endTransform;
    }

    public struct OffMeshLinkData {
        public Vector3 startPos { get; internal set; }
        public Vector3 endPos { get; internal set; }
        public OffMeshLink offMeshLink { get; internal set; }
    }

    // Each frame the agent moves its transform toward the destination at its speed, keeping its height.
    public sealed class NavMeshAgent : Behaviour {
        public float speed = 3.5f;
        public float baseOffset;
        public bool isStopped;
        public bool updateRotation = true;
        public bool updateUpAxis = true;
        public bool autoTraverseOffMeshLink = true;
        public Vector3 velocity;
        Vector3 destination;
        bool hasPath;

        // Everywhere is walkable here, so an enabled, active agent is always on the mesh.
        public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }

        // No links are baked, so the agent is never on one.
        public bool isOnOffMeshLink { get { return false; } }
        public OffMeshLinkData currentOffMeshLinkData { get { return default(OffMeshLinkData); } }

        public Vector3 nextPosition { get { return transform.position; } }

        public float remainingDistance {
            get { return hasPath ? Flat(destination - transform.position).magnitude : 0f; }
        }

        public bool SetDestination(Vector3 target) {
            if (!isOnNavMesh) return false;
            destination = target;
            hasPath = true;
            return true;
        }

        public void CompleteOffMeshLink() {
        }

        static Vector3 Flat(Vector3 v) {
            return new Vector3(v.x, 0f, v.z);
        }

        void OnDisable() {
            hasPath = false;
            velocity = Vector3.zero;
        }

        void Update() {
            velocity = Vector3.zero;
            if (!hasPath || isStopped) return;
            var pos = transform.position;
            var to = Flat(destination - pos);
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step) {
                transform.position = new Vector3(destination.x, pos.y, destination.z);
                hasPath = false;
                return;
            }
            var dir = to.normalized;
            velocity = dir * speed;
            transform.position = pos + dir * step;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
