// Stand-in for DORBEDEX.Unity.MathHelper (DORBEDEX studio framework): linear remapping of a value between ranges.
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class MathHelper
    {
        // Maps value from [inMin, inMax] to [outMin, outMax] (extrapolates outside).
        public static float Map(float inMin, float inMax, float outMin, float outMax, float value)
        {
            float range = inMax - inMin;
            float t = range != 0f ? (value - inMin) / range : 0f;
            return outMin + (outMax - outMin) * t;
        }

        public static float MapClamped(float inMin, float inMax, float outMin, float outMax, float value)
        {
            float range = inMax - inMin;
            float t = range != 0f ? Mathf.Clamp01((value - inMin) / range) : 0f;
            return outMin + (outMax - outMin) * t;
        }
    }
}
