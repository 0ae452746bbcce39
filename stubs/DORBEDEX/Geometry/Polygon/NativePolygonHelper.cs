// Stand-in for DORBEDEX.Unity.Geometry.Polygon.NativePolygonHelper (DORBEDEX framework): polygon tests on native arrays, for jobs.
using Unity.Collections;
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Polygon
{
    public static class NativePolygonHelper
    {
        public static bool Contains(NativeArray<Vector2> polygon, Vector2 point) => Contains(polygon, 0, polygon.Length, point);

        // Even-odd rule on the ring polygon[start .. start + count - 1].
        public static bool Contains(NativeArray<Vector2> points, int start, int count, Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                Vector2 a = points[start + i];
                Vector2 b = points[start + j];
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        public static bool IntersectSegements(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1) => Math2D.SegmentsIntersects(a0, a1, b0, b1);

        public static float DistanceToBorder(NativeArray<Vector2> polygon, Vector2 point)
        {
            float best = float.MaxValue;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                best = Mathf.Min(best, (Math2D.ProjectPointSegment(point, polygon[j], polygon[i]) - point).sqrMagnitude);
            }
            return Mathf.Sqrt(best);
        }
    }
}
