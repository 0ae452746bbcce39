// Stand-in for DORBEDEX.RandomHelper (studio framework): float and sign draws on a System.Random.
using System;

namespace DORBEDEX
{
    public static class RandomHelper
    {
        public static float NextFloat(Random random)
        {
            return (float)random.NextDouble();
        }

        public static float NextFloat(Random random, float min, float max)
        {
            return min + (max - min) * (float)random.NextDouble();
        }

        public static float NextSign(Random random)
        {
            return random.Next(2) == 0 ? -1f : 1f;
        }
    }
}
