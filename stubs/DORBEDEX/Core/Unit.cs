// Stand-in for DORBEDEX.Unit (studio framework): scalar remapping and easing on the unit interval.
using System;

namespace DORBEDEX
{
    public static class Unit
    {
        public static float Clamp01(float value)
        {
            return value < 0f ? 0f : (value > 1f ? 1f : value);
        }

        public static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * t;
        }

        public static float MapFrom(float min, float max, float value)
        {
            return (value - min) / (max - min);
        }

        public static float MapFromClamped(float min, float max, float value)
        {
            return Clamp01(MapFrom(min, max, value));
        }

        public static float MapTo(float min, float max, float t)
        {
            return min + (max - min) * t;
        }

        public static float Map(float inMin, float inMax, float outMin, float outMax, float value)
        {
            return MapTo(outMin, outMax, MapFrom(inMin, inMax, value));
        }

        public static float MapClamped(float inMin, float inMax, float outMin, float outMax, float value)
        {
            return MapTo(outMin, outMax, MapFromClamped(inMin, inMax, value));
        }

        public static float LinearStep(float edge0, float edge1, float value)
        {
            return MapFromClamped(edge0, edge1, value);
        }

        public static float Smooth(float t)
        {
            t = Clamp01(t);
            return t * t * (3f - 2f * t);
        }

        public static float SmoothStep(float edge0, float edge1, float value)
        {
            return Smooth(MapFrom(edge0, edge1, value));
        }

        public static float ProgressClamped(float duration, float delta, float current)
        {
            return Clamp01(current + delta / duration);
        }

        // 0 at both ends, 1 in the middle.
        public static float Triangle(float t)
        {
            return 1f - Math.Abs(2f * t - 1f);
        }

        // Cosine remapped to the unit interval: 1 at t = 0, 0 at t = 0.5 (t in periods).
        public static float Cos(float t)
        {
            return 0.5f + 0.5f * MathF.Cos(2f * MathF.PI * t);
        }

        // Periodic 0..1 wave, 0 at time 0.
        public static float Wave(float period, float time)
        {
            return 1f - Cos(time / period);
        }

        public static float Power(float value, float power)
        {
            return MathF.Pow(value, power);
        }

        // Gaussian bell of the given deviation: 1 at 0, falling towards 0.
        public static float BellFallout(float deviation, float value)
        {
            return MathF.Exp(-(value * value) / (2f * deviation * deviation));
        }

        // 1 inside [start, end], fading to 0 over fadeDistance outside.
        public static float FadeOutOutside(float start, float end, float fadeDistance, float value)
        {
            if (value < start)
            {
                return fadeDistance > 0f ? Clamp01(1f - (start - value) / fadeDistance) : 0f;
            }
            if (value > end)
            {
                return fadeDistance > 0f ? Clamp01(1f - (value - end) / fadeDistance) : 0f;
            }
            return 1f;
        }

        // 0 at start and end, rising to 1 fadeDistance inside.
        public static float FadeOutInside(float start, float end, float fadeDistance, float value)
        {
            if (fadeDistance <= 0f)
            {
                return value >= start && value <= end ? 1f : 0f;
            }
            return Math.Min(Clamp01((value - start) / fadeDistance), Clamp01((end - value) / fadeDistance));
        }

        public static float ExponentialTransition(float current, float target, float rate, float deltaTime)
        {
            return target + (current - target) * MathF.Exp(-rate * deltaTime);
        }
    }
}
