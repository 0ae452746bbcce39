// Stand-in for DORBEDEX.Unity.Geometry.Bounds2D (DORBEDEX studio framework): 2D axis-aligned box (unmanaged struct).
using UnityEngine;

namespace DORBEDEX.Unity.Geometry
{
    public struct Bounds2D
    {
        public Vector2 Min;
        public Vector2 Max;

        public Bounds2D(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public Bounds2D(Vector2 center, float width, float height)
        {
            Vector2 half = new Vector2(width * 0.5f, height * 0.5f);
            Min = center - half;
            Max = center + half;
        }

        public Vector2 Size => Max - Min;

        public Vector2 Center() => (Min + Max) * 0.5f;

        public void Extends(float distance)
        {
            Min -= new Vector2(distance, distance);
            Max += new Vector2(distance, distance);
        }

        public void Encapsulate(Vector2 point)
        {
            Min = Vector2.Min(Min, point);
            Max = Vector2.Max(Max, point);
        }

        public bool Intersects(Bounds2D other)
        {
            return Min.x <= other.Max.x && Max.x >= other.Min.x && Min.y <= other.Max.y && Max.y >= other.Min.y;
        }

        public static bool Contains(Bounds2D bounds, Vector2 point)
        {
            return point.x >= bounds.Min.x && point.x <= bounds.Max.x && point.y >= bounds.Min.y && point.y <= bounds.Max.y;
        }

        public float Distance(Vector2 point)
        {
            float dx = Mathf.Max(Mathf.Max(Min.x - point.x, 0f), point.x - Max.x);
            float dy = Mathf.Max(Mathf.Max(Min.y - point.y, 0f), point.y - Max.y);
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        public override string ToString() => $"Bounds2D({Min}, {Max})";
    }
}
