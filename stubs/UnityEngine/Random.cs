// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers.

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random();

        public static void InitState(int seed) { s_rng = new System.Random(seed); }
        public static float value => (float)s_rng.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_rng.Next(minInclusive, maxExclusive);

        /// <summary>
        /// Uniform Euler angles; unlike Unity, not evenly spread rotations.
        /// </summary>
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
