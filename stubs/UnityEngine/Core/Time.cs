// Stand-in for Unity's UnityEngine.Time: follows the frames that Engine.Step advances.
namespace UnityEngine {
    public static class Time {
        static float smooth;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get { return smooth; } }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt) {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // There is no cap here: Unity limits deltaTime to Time.maximumDeltaTime, while this
            // stub takes any dt as given.
            deltaTime = dt * timeScale;
            time += deltaTime;
            smooth = frameCount == 1 ? deltaTime : smooth + (deltaTime - smooth) * 0.2f;
        }
        internal static void ResetState() {
            deltaTime = unscaledDeltaTime = smooth = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
