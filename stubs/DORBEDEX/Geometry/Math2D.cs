// Stand-in for DORBEDEX.Unity.Math2D (DORBEDEX studio framework): 2D projections and segment intersection.
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class Math2D
    {
        public static Vector2 Project(Vector2 v, Vector2 direction)
        {
            float sqr = Vector2.Dot(direction, direction);
            return sqr > 0f ? direction * (Vector2.Dot(v, direction) / sqr) : Vector2.zero;
        }

        // Parameter in [0, 1] of the point of segment [a, b] closest to p.
        public static float ProjectPointSegmentGetInterpolator(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float sqr = Vector2.Dot(ab, ab);
            return sqr > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / sqr) : 0f;
        }

        public static Vector2 ProjectPointSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            return a + (b - a) * ProjectPointSegmentGetInterpolator(p, a, b);
        }

        // True when segments [a0, a1] and [b0, b1] cross or touch.
        public static bool SegmentsIntersects(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1)
        {
            float d1 = Orient(b0, b1, a0);
            float d2 = Orient(b0, b1, a1);
            float d3 = Orient(a0, a1, b0);
            float d4 = Orient(a0, a1, b1);
            if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f)))
            {
                return true;
            }
            return (d1 == 0f && OnSegment(b0, b1, a0)) || (d2 == 0f && OnSegment(b0, b1, a1))
                || (d3 == 0f && OnSegment(a0, a1, b0)) || (d4 == 0f && OnSegment(a0, a1, b1));
        }

        static float Orient(Vector2 a, Vector2 b, Vector2 c) => (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);

        static bool OnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            return p.x >= Mathf.Min(a.x, b.x) && p.x <= Mathf.Max(a.x, b.x) && p.y >= Mathf.Min(a.y, b.y) && p.y <= Mathf.Max(a.y, b.y);
        }
    }
}
