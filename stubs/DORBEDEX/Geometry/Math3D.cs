// Stand-in for DORBEDEX.Unity.Math3D (DORBEDEX studio framework): 3D segment projection, horizontal distance and slope angle.
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class Math3D
    {
        public static Vector3 ProjectPointSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float sqr = Vector3.Dot(ab, ab);
            return sqr > 0f ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / sqr) : a;
        }

        public static float HorizontalDistance(Vector3 a, Vector3 b)
        {
            float dx = b.x - a.x;
            float dz = b.z - a.z;
            return Mathf.Sqrt(dx * dx + dz * dz);
        }

        // Signed angle (degrees) of the line from -> to above the horizontal: positive uphill.
        public static float SlopeAngleDegree(this Vector3 from, Vector3 to)
        {
            return Mathf.Atan2(to.y - from.y, HorizontalDistance(from, to)) * Mathf.Rad2Deg;
        }
    }
}
