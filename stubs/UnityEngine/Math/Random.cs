// Stand-in for Unity's UnityEngine.Random (plain .NET).
namespace UnityEngine {
    public static class Random {
        static readonly System.Random rng = new System.Random();

        // 0 and 1 both included, as in Unity.
        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // Upper end excluded; equal ends give min; reversed ends give a value in (max, min].
        public static int Range(int minInclusive, int maxExclusive) {
            if (minInclusive < maxExclusive)
                return rng.Next(minInclusive, maxExclusive);
            if (minInclusive == maxExclusive)
                return minInclusive;
            return rng.Next(maxExclusive + 1, minInclusive + 1);
        }
    }
}
