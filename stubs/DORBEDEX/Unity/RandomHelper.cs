// Stand-in for DORBEDEX.Unity.RandomHelper (studio framework): random colours and vectors from a System.Random.
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class RandomHelper
    {
        // A saturated colour of random hue, opaque.
        public static Color NextColor(System.Random random)
        {
            float h = (float)random.NextDouble() * 6f;
            float x = 1f - System.Math.Abs(h % 2f - 1f);
            switch ((int)h)
            {
                case 0: return new Color(1f, x, 0f, 1f);
                case 1: return new Color(x, 1f, 0f, 1f);
                case 2: return new Color(0f, 1f, x, 1f);
                case 3: return new Color(0f, x, 1f, 1f);
                case 4: return new Color(x, 0f, 1f, 1f);
                default: return new Color(1f, 0f, x, 1f);
            }
        }

        // A point drawn uniformly in the unit disc.
        public static Vector2 NextVector2(System.Random random)
        {
            double angle = random.NextDouble() * 2.0 * System.Math.PI;
            double radius = System.Math.Sqrt(random.NextDouble());
            return new Vector2((float)(System.Math.Cos(angle) * radius), (float)(System.Math.Sin(angle) * radius));
        }
    }
}
