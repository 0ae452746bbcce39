// Stand-in for DORBEDEX.Unity.VectorHelper (DORBEDEX studio framework): horizontal (XZ) conversions and 2D vector helpers.
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class VectorHelper
    {
        public static Vector2 ToHorizontal(this Vector3 v) => new Vector2(v.x, v.z);

        public static Vector3 FromHorizontal(this Vector2 v) => new Vector3(v.x, 0f, v.y);

        public static Vector3 FromHorizontal(this Vector2 v, float height) => new Vector3(v.x, height, v.y);

        public static Vector3 ReplaceHeight(this Vector3 v, float height) => new Vector3(v.x, height, v.z);

        // Left and right of a direction seen from above (x right, y forward).
        public static Vector2 OrthogonalLeft(this Vector2 v) => new Vector2(-v.y, v.x);

        public static Vector2 OrthogonalRight(this Vector2 v) => new Vector2(v.y, -v.x);

        // Horizontal perpendicular on the right of a 3D direction.
        public static Vector3 Orthogonal(this Vector3 v) => new Vector3(v.z, 0f, -v.x);

        public static Vector2 Rotate(Vector2 v, float radians)
        {
            float c = Mathf.Cos(radians);
            float s = Mathf.Sin(radians);
            return new Vector2(c * v.x - s * v.y, s * v.x + c * v.y);
        }

        public static Vector2 Clamp(Vector2 v, Vector2 min, Vector2 max)
        {
            return new Vector2(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y));
        }

        public static float CrossDet(this Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        public static float CrossDetSign(this Vector2 a, Vector2 b) => Mathf.Sign(CrossDet(a, b));

        // +1 when point is on the left of the line (origin, direction), -1 on its right.
        public static float Side(Vector2 origin, Vector2 direction, Vector2 point) => Mathf.Sign(CrossDet(direction, point - origin));
    }
}
