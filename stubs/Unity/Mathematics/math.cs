// Stand-in for Unity.Mathematics.math (Unity Mathematics package): the scalar functions the jobs call.
using System;

namespace Unity.Mathematics
{
    public static class math
    {
        public static float abs(float x) => MathF.Abs(x);
        public static float min(float x, float y) => MathF.Min(x, y);
        public static int max(int x, int y) => x > y ? x : y;
        public static float max(float x, float y) => MathF.Max(x, y);
        public static float clamp(float x, float a, float b) => max(a, min(b, x));
        public static float sqrt(float x) => MathF.Sqrt(x);
        public static float pow(float x, float y) => MathF.Pow(x, y);
    }
}
