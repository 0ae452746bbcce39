// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random();

        public static void InitState(int seed) { s_rng = new System.Random(seed); }
        public static float value => (float)s_rng.NextDouble();
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_rng.Next(minInclusive, maxExclusive);
        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
        internal static void Reset() { s_rng = new System.Random(); }
    }
}
