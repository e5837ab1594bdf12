// Stand-in for Unity's ParticleSystem (plain .NET; nothing is emitted, a play lasts its duration then stops).
namespace UnityEngine {
    public sealed class ParticleSystem : Behaviour {
        float duration = 5f;
        bool playOnAwake = true, emitting = true;
        float time;

        public bool isPlaying { get; private set; }

        // The modules are handles onto the system, as in Unity: setting a field changes the system.
        public struct MainModule {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
        }

        public struct EmissionModule {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.emitting; } set { ps.emitting = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play(bool withChildren = true) {
            foreach (var p in Systems(withChildren)) {
                p.time = 0f;
                p.isPlaying = true;
            }
        }

        public void Stop(bool withChildren = true) {
            foreach (var p in Systems(withChildren)) p.isPlaying = false;
        }

        /// <summary>
        /// Only the playing flag counts here; in Unity, particles left after a stop also keep a
        /// system alive.
        /// </summary>
        public bool IsAlive(bool withChildren = true) {
            foreach (var p in Systems(withChildren))
                if (p.isPlaying) return true;
            return false;
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true) {
            foreach (var p in Systems(withChildren)) {
                if (restart) p.time = 0f;
                p.time += t;
                p.isPlaying = p.time < p.duration;
            }
        }

        ParticleSystem[] Systems(bool withChildren) {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        void OnEnable() {
            if (playOnAwake) Play(false);
        }

        void Update() {
            // Unity's default system loops and plays on; this stub stops once a play has lasted
            // its duration.
            if (isPlaying && (time += Time.deltaTime) >= duration) isPlaying = false;
        }
    }
}
