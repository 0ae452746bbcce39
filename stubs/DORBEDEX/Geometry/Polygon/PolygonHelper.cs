// Stand-in for DORBEDEX.Unity.Geometry.Polygon.PolygonHelper (DORBEDEX framework): polygon queries, intersection, and boolean union handed on to Clipper2.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using UnityEngine;

namespace DORBEDEX.Unity.Geometry.Polygon
{
    public static class PolygonHelper
    {
        public static Polygon FromCircle(Vector2 center, float radius, int segments)
        {
            Vector2[] points = new Vector2[segments];
            for (int i = 0; i < segments; i++)
            {
                float angle = 2f * Mathf.PI * i / segments;
                points[i] = center + radius * new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
            }
            return new Polygon { Points = points };
        }

        // Rectangle of total width `width` around the segment [from, to], counter-clockwise.
        public static Polygon FromLine(Vector2 from, Vector2 to, float width)
        {
            Vector2 dir = (to - from).normalized;
            Vector2 left = new Vector2(-dir.y, dir.x) * (width * 0.5f);
            return new Polygon { Points = new[] { from - left, to - left, to + left, from + left } };
        }

        public static float SignedArea(Polygon polygon)
        {
            Vector2[] p = polygon.Points;
            float area = 0f;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                area += p[j].x * p[i].y - p[i].x * p[j].y;
            }
            return area * 0.5f;
        }

        public static Vector2 Centroid(Polygon polygon)
        {
            Vector2[] p = polygon.Points;
            if (p.Length == 0)
            {
                return Vector2.zero;
            }
            double area = 0, cx = 0, cy = 0;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                double cross = (double)p[j].x * p[i].y - (double)p[i].x * p[j].y;
                area += cross;
                cx += (p[j].x + p[i].x) * cross;
                cy += (p[j].y + p[i].y) * cross;
            }
            if (Math.Abs(area) < 1e-9)
            {
                Vector2 sum = Vector2.zero;
                foreach (Vector2 v in p)
                {
                    sum += v;
                }
                return sum / p.Length;
            }
            return new Vector2((float)(cx / (3 * area)), (float)(cy / (3 * area)));
        }

        // Even-odd rule.
        public static bool Contains(Polygon polygon, Vector2 point)
        {
            Vector2[] p = polygon.Points;
            bool inside = false;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                if ((p[i].y > point.y) != (p[j].y > point.y) && point.x < (p[j].x - p[i].x) * (point.y - p[i].y) / (p[j].y - p[i].y) + p[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        public static bool Intersects(Polygon a, Polygon b)
        {
            Vector2[] pa = a.Points;
            Vector2[] pb = b.Points;
            if (pa.Length == 0 || pb.Length == 0 || !a.Bounds.Intersects(b.Bounds))
            {
                return false;
            }
            for (int i = 0, j = pa.Length - 1; i < pa.Length; j = i++)
            {
                for (int k = 0, l = pb.Length - 1; k < pb.Length; l = k++)
                {
                    if (Math2D.SegmentsIntersects(pa[j], pa[i], pb[l], pb[k]))
                    {
                        return true;
                    }
                }
            }
            return Contains(b, pa[0]) || Contains(a, pb[0]);
        }

        // Distance to the nearest edge, inside or outside.
        public static float DistanceToBorder(Polygon polygon, Vector2 point)
        {
            return Vector2.Distance(point, ClosestOnPolygon(polygon, point));
        }

        // 0 inside the polygon, distance to its border outside.
        public static float DistanceToPolygon(Polygon polygon, Vector2 point)
        {
            return Contains(polygon, point) ? 0f : DistanceToBorder(polygon, point);
        }

        public static Vector2 ClosestOnPolygon(Polygon polygon, Vector2 point)
        {
            ClosestOnPolygon(polygon, point, out Vector2 closest, out _);
            return closest;
        }

        // Closest point of the border and the outward normal of the edge it lies on.
        public static void ClosestOnPolygon(this Polygon polygon, Vector2 point, out Vector2 closest, out Vector2 normal)
        {
            Vector2[] p = polygon.Points;
            closest = point;
            normal = Vector2.zero;
            float best = float.MaxValue;
            float orientation = SignedArea(polygon) >= 0f ? 1f : -1f;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                Vector2 projected = Math2D.ProjectPointSegment(point, p[j], p[i]);
                float sqr = (projected - point).sqrMagnitude;
                if (sqr < best && p[i] != p[j])
                {
                    best = sqr;
                    closest = projected;
                    Vector2 dir = (p[i] - p[j]).normalized;
                    normal = new Vector2(dir.y, -dir.x) * orientation;
                }
            }
        }

        // Points spread evenly along the closed border, about `spacing` apart.
        public static List<Vector2> DistributePoints(Polygon polygon, float spacing)
        {
            Vector2[] p = polygon.Points;
            List<Vector2> result = new List<Vector2>();
            if (p.Length == 0)
            {
                return result;
            }
            float perimeter = 0f;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                perimeter += Vector2.Distance(p[j], p[i]);
            }
            int count = Mathf.Max(1, Mathf.RoundToInt(perimeter / spacing));
            float step = perimeter / count;
            int edge = 0;
            float edgeStart = 0f;
            for (int k = 0; k < count; k++)
            {
                float d = k * step;
                float edgeLength = Vector2.Distance(p[edge], p[(edge + 1) % p.Length]);
                while (edgeStart + edgeLength < d && edge < p.Length - 1)
                {
                    edgeStart += edgeLength;
                    edge++;
                    edgeLength = Vector2.Distance(p[edge], p[(edge + 1) % p.Length]);
                }
                float t = edgeLength > 0f ? Mathf.Clamp01((d - edgeStart) / edgeLength) : 0f;
                result.Add(Vector2.Lerp(p[edge], p[(edge + 1) % p.Length], t));
            }
            return result;
        }

        // True when the polygons form one connected group through their overlaps.
        public static bool IsContinuous(IEnumerable<Polygon> polygons)
        {
            List<Polygon> list = polygons.ToList();
            if (list.Count <= 1)
            {
                return true;
            }
            bool[] reached = new bool[list.Count];
            Stack<int> open = new Stack<int>();
            open.Push(0);
            reached[0] = true;
            int count = 1;
            while (open.Count > 0)
            {
                int current = open.Pop();
                for (int i = 0; i < list.Count; i++)
                {
                    if (!reached[i] && Intersects(list[current], list[i]))
                    {
                        reached[i] = true;
                        count++;
                        open.Push(i);
                    }
                }
            }
            return count == list.Count;
        }

        public static Polygon Union(Polygon a, Polygon b) => Union(new[] { a, b });

        // Outer border of the union (the largest counter-clockwise ring of the merged shape).
        public static Polygon Union(IEnumerable<Polygon> polygons)
        {
            List<Polygon> list = polygons.ToList();
            Polygon best = UnionComplex(list).OrderByDescending(SignedArea).FirstOrDefault();
            if (best == null || SignedArea(best) <= 0f)
            {
                return list.Where(p => p != null).OrderByDescending(p => Math.Abs(SignedArea(p))).FirstOrDefault() ?? new Polygon();
            }
            return best;
        }

        // Every border ring of the union: outer borders (counter-clockwise) and holes (clockwise). Handed on to
        // Clipper2: each polygon is first made into the area it encloses (non-zero fill, so a self-crossing outline
        // counts whole), then these areas are merged.
        public static IEnumerable<Polygon> UnionComplex(List<Polygon> polygons)
        {
            PathsD areas = new PathsD();
            foreach (Polygon polygon in polygons)
            {
                if (polygon != null && polygon.Points.Length >= 3)
                {
                    PathD path = new PathD(polygon.Points.Select(v => new PointD(v.x, v.y)));
                    areas.AddRange(Clipper.Union(new PathsD { path }, new PathsD(), FillRule.NonZero, Precision));
                }
            }
            return Clipper.Union(areas, new PathsD(), FillRule.NonZero, Precision)
                .Select(path => new Polygon { Points = path.Select(p => new Vector2((float)p.x, (float)p.y)).ToArray() })
                .ToList();
        }

        // Decimal places (millimetres) to which the union rounds its points.
        const int Precision = 3;
    }
}
