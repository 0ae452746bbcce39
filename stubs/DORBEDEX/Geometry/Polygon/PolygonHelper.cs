// Stand-in for DORBEDEX.Unity.Geometry.Polygon.PolygonHelper (DORBEDEX framework): polygon queries, intersection and boolean union.
using System;
using System.Collections.Generic;
using System.Linq;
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
            List<Ring> rings = Rings(polygons);
            if (rings.Count == 0)
            {
                return new Polygon();
            }
            List<D2[]> loops = rings.Count == 1 ? new List<D2[]> { rings[0].P } : UnionLoops(rings);
            D2[] best = null;
            double bestArea = 0;
            foreach (D2[] loop in loops)
            {
                double area = Area(loop);
                if (area > bestArea)
                {
                    bestArea = area;
                    best = loop;
                }
            }
            if (best == null)
            {
                best = rings.OrderByDescending(r => Area(r.P)).First().P;
            }
            return ToPolygon(best);
        }

        // Every border ring of the union: outer borders (counter-clockwise) and holes (clockwise).
        public static IEnumerable<Polygon> UnionComplex(List<Polygon> polygons)
        {
            List<Ring> rings = Rings(polygons);
            List<D2[]> loops = rings.Count <= 1 ? rings.Select(r => r.P).ToList() : UnionLoops(rings);
            return loops.Select(ToPolygon).ToList();
        }

        #region Union

        struct D2 : IEquatable<D2>
        {
            public double X;
            public double Y;

            public D2(double x, double y)
            {
                X = x;
                Y = y;
            }

            public bool Equals(D2 other) => X == other.X && Y == other.Y;
            public override bool Equals(object obj) => obj is D2 other && Equals(other);
            public override int GetHashCode() => HashCode.Combine(X, Y);
        }

        class Ring
        {
            public D2[] P;
            public double MinX, MinY, MaxX, MaxY;

            public bool BoundsContain(D2 p) => p.X >= MinX - Tolerance && p.X <= MaxX + Tolerance && p.Y >= MinY - Tolerance && p.Y <= MaxY + Tolerance;

            public bool BoundsOverlap(Ring o) => MinX <= o.MaxX && MaxX >= o.MinX && MinY <= o.MaxY && MaxY >= o.MinY;

            // 1 inside, 0 outside, 2 on an edge running the same way as (ux, uy), 3 on an edge running the other way.
            public int Classify(D2 q, double ux, double uy)
            {
                bool inside = false;
                for (int i = 0, j = P.Length - 1; i < P.Length; j = i++)
                {
                    double ex = P[i].X - P[j].X, ey = P[i].Y - P[j].Y;
                    double length = Math.Sqrt(ex * ex + ey * ey);
                    double t = Math.Clamp(((q.X - P[j].X) * ex + (q.Y - P[j].Y) * ey) / (length * length), 0, 1);
                    double dx = P[j].X + t * ex - q.X, dy = P[j].Y + t * ey - q.Y;
                    if (dx * dx + dy * dy < Tolerance * Tolerance && Math.Abs(Cross(ux, uy, ex / length, ey / length)) < 1e-2)
                    {
                        return ux * ex + uy * ey > 0 ? 2 : 3;
                    }
                    if ((P[i].Y > q.Y) != (P[j].Y > q.Y) && q.X < (P[j].X - P[i].X) * (q.Y - P[i].Y) / (P[j].Y - P[i].Y) + P[i].X)
                    {
                        inside = !inside;
                    }
                }
                return inside ? 1 : 0;
            }
        }

        // Distance (metres) under which points are taken as equal.
        const double Tolerance = 1e-3;

        static double Area(D2[] p)
        {
            double area = 0;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                area += p[j].X * p[i].Y - p[i].X * p[j].Y;
            }
            return area * 0.5;
        }

        static Polygon ToPolygon(D2[] loop) => new Polygon { Points = loop.Select(d => new Vector2((float)d.X, (float)d.Y)).ToArray() };

        // Counter-clockwise rings without repeated points; degenerate polygons are dropped. Points closer than
        // Tolerance (from any polygon) are merged first, so touching polygons share exact coordinates.
        static List<Ring> Rings(IEnumerable<Polygon> polygons)
        {
            Dictionary<(long, long), List<D2>> grid = new Dictionary<(long, long), List<D2>>();
            List<Ring> rings = new List<Ring>();
            foreach (Polygon polygon in polygons)
            {
                if (polygon == null)
                {
                    continue;
                }
                List<D2> points = new List<D2>();
                foreach (Vector2 v in polygon.Points)
                {
                    D2 d = Snap(grid, new D2(v.x, v.y));
                    if (points.Count == 0 || !points[points.Count - 1].Equals(d))
                    {
                        points.Add(d);
                    }
                }
                while (points.Count > 1 && points[0].Equals(points[points.Count - 1]))
                {
                    points.RemoveAt(points.Count - 1);
                }
                if (points.Count < 3)
                {
                    continue;
                }
                D2[] p = points.ToArray();
                double area = Area(p);
                if (Math.Abs(area) < Tolerance * Tolerance)
                {
                    continue;
                }
                if (area < 0)
                {
                    Array.Reverse(p);
                }
                rings.Add(new Ring
                {
                    P = p,
                    MinX = p.Min(d => d.X), MinY = p.Min(d => d.Y),
                    MaxX = p.Max(d => d.X), MaxY = p.Max(d => d.Y)
                });
            }
            return rings;
        }

        static D2 Snap(Dictionary<(long, long), List<D2>> grid, D2 point)
        {
            long cx = (long)Math.Floor(point.X / Tolerance), cy = (long)Math.Floor(point.Y / Tolerance);
            for (long x = cx - 1; x <= cx + 1; x++)
            {
                for (long y = cy - 1; y <= cy + 1; y++)
                {
                    if (grid.TryGetValue((x, y), out List<D2> cell))
                    {
                        foreach (D2 other in cell)
                        {
                            if (Math.Abs(other.X - point.X) <= Tolerance && Math.Abs(other.Y - point.Y) <= Tolerance)
                            {
                                return other;
                            }
                        }
                    }
                }
            }
            if (!grid.TryGetValue((cx, cy), out List<D2> list))
            {
                grid[(cx, cy)] = list = new List<D2>();
            }
            list.Add(point);
            return point;
        }

        static double Cross(double ax, double ay, double bx, double by) => ax * by - ay * bx;

        static void AddSplit(List<(double t, D2 p)>[] splits, int edge, double t, D2 p)
        {
            (splits[edge] ??= new List<(double, D2)>()).Add((t, p));
        }

        // Records where edge a (of ring A) and edge b (of ring B) cut each other. The cut point is computed once and
        // shared, so both sides split on the very same coordinates.
        static void IntersectEdges(D2 a0, D2 a1, D2 b0, D2 b1, List<(double, D2)>[] splitsA, int ea, List<(double, D2)>[] splitsB, int eb)
        {
            double rx = a1.X - a0.X, ry = a1.Y - a0.Y;
            double sx = b1.X - b0.X, sy = b1.Y - b0.Y;
            double qx = b0.X - a0.X, qy = b0.Y - a0.Y;
            double denom = Cross(rx, ry, sx, sy);
            double rr = rx * rx + ry * ry;
            double ss = sx * sx + sy * sy;
            double epsA = Tolerance / Math.Sqrt(rr), epsB = Tolerance / Math.Sqrt(ss);
            if (Math.Abs(denom) <= 1e-12 * Math.Sqrt(rr * ss))
            {
                if (Math.Abs(Cross(qx, qy, rx, ry)) > Tolerance * Math.Sqrt(rr))
                {
                    return;
                }
                // Collinear: each end point lying inside the other edge splits it.
                double tb0 = (qx * rx + qy * ry) / rr;
                double tb1 = ((b1.X - a0.X) * rx + (b1.Y - a0.Y) * ry) / rr;
                double ta0 = ((a0.X - b0.X) * sx + (a0.Y - b0.Y) * sy) / ss;
                double ta1 = ((a1.X - b0.X) * sx + (a1.Y - b0.Y) * sy) / ss;
                if (tb0 > epsA && tb0 < 1 - epsA) AddSplit(splitsA, ea, tb0, b0);
                if (tb1 > epsA && tb1 < 1 - epsA) AddSplit(splitsA, ea, tb1, b1);
                if (ta0 > epsB && ta0 < 1 - epsB) AddSplit(splitsB, eb, ta0, a0);
                if (ta1 > epsB && ta1 < 1 - epsB) AddSplit(splitsB, eb, ta1, a1);
                return;
            }
            double t = Cross(qx, qy, sx, sy) / denom;
            double u = Cross(qx, qy, rx, ry) / denom;
            if (t < -epsA || t > 1 + epsA || u < -epsB || u > 1 + epsB)
            {
                return;
            }
            bool tInside = t > epsA && t < 1 - epsA;
            bool uInside = u > epsB && u < 1 - epsB;
            D2 p;
            if (t <= epsA) p = a0;
            else if (t >= 1 - epsA) p = a1;
            else if (u <= epsB) p = b0;
            else if (u >= 1 - epsB) p = b1;
            else p = new D2(a0.X + t * rx, a0.Y + t * ry);
            if (tInside) AddSplit(splitsA, ea, t, p);
            if (uInside) AddSplit(splitsB, eb, u, p);
        }

        // Border rings of the union of counter-clockwise rings: every edge is cut where it crosses another ring, the
        // pieces lying inside another ring are dropped, and the rest are chained into closed rings.
        static List<D2[]> UnionLoops(List<Ring> rings)
        {
            List<(double t, D2 p)>[][] splits = rings.Select(r => new List<(double, D2)>[r.P.Length]).ToArray();
            for (int r1 = 0; r1 < rings.Count; r1++)
            {
                for (int r2 = r1 + 1; r2 < rings.Count; r2++)
                {
                    Ring a = rings[r1], b = rings[r2];
                    if (!a.BoundsOverlap(b))
                    {
                        continue;
                    }
                    for (int i = 0; i < a.P.Length; i++)
                    {
                        D2 a0 = a.P[i], a1 = a.P[(i + 1) % a.P.Length];
                        if (Math.Max(a0.X, a1.X) < b.MinX || Math.Min(a0.X, a1.X) > b.MaxX || Math.Max(a0.Y, a1.Y) < b.MinY || Math.Min(a0.Y, a1.Y) > b.MaxY)
                        {
                            continue;
                        }
                        for (int j = 0; j < b.P.Length; j++)
                        {
                            D2 b0 = b.P[j], b1 = b.P[(j + 1) % b.P.Length];
                            if (Math.Max(a0.X, a1.X) < Math.Min(b0.X, b1.X) || Math.Min(a0.X, a1.X) > Math.Max(b0.X, b1.X)
                                || Math.Max(a0.Y, a1.Y) < Math.Min(b0.Y, b1.Y) || Math.Min(a0.Y, a1.Y) > Math.Max(b0.Y, b1.Y))
                            {
                                continue;
                            }
                            IntersectEdges(a0, a1, b0, b1, splits[r1], i, splits[r2], j);
                        }
                    }
                }
            }

            List<(D2 a, D2 b)> kept = new List<(D2, D2)>();
            HashSet<(D2, D2)> seen = new HashSet<(D2, D2)>();
            List<D2> chain = new List<D2>();
            for (int r = 0; r < rings.Count; r++)
            {
                D2[] p = rings[r].P;
                for (int i = 0; i < p.Length; i++)
                {
                    chain.Clear();
                    chain.Add(p[i]);
                    if (splits[r][i] != null)
                    {
                        chain.AddRange(splits[r][i].OrderBy(s => s.t).Select(s => s.p));
                    }
                    chain.Add(p[(i + 1) % p.Length]);
                    for (int k = 0; k + 1 < chain.Count; k++)
                    {
                        D2 s0 = chain[k], s1 = chain[k + 1];
                        double dx = s1.X - s0.X, dy = s1.Y - s0.Y;
                        double length = Math.Sqrt(dx * dx + dy * dy);
                        if (length == 0)
                        {
                            continue;
                        }
                        // A piece stays when its middle is outside every other ring; on a shared edge, one copy stays
                        // when both rings run the same way, none when they run opposite ways (an inner seam).
                        D2 middle = new D2((s0.X + s1.X) * 0.5, (s0.Y + s1.Y) * 0.5);
                        bool covered = false;
                        for (int o = 0; o < rings.Count && !covered; o++)
                        {
                            if (o != r && rings[o].BoundsContain(middle))
                            {
                                int side = rings[o].Classify(middle, dx / length, dy / length);
                                covered = side == 1 || side == 3 || (side == 2 && o < r);
                            }
                        }
                        if (!covered && seen.Add((s0, s1)))
                        {
                            kept.Add((s0, s1));
                        }
                    }
                }
            }

            Dictionary<D2, List<int>> outgoing = new Dictionary<D2, List<int>>();
            for (int i = 0; i < kept.Count; i++)
            {
                if (!outgoing.TryGetValue(kept[i].a, out List<int> list))
                {
                    outgoing[kept[i].a] = list = new List<int>();
                }
                list.Add(i);
            }
            bool[] used = new bool[kept.Count];
            List<D2[]> loops = new List<D2[]>();
            for (int s = 0; s < kept.Count; s++)
            {
                if (used[s])
                {
                    continue;
                }
                List<D2> loop = new List<D2> { kept[s].a };
                used[s] = true;
                int current = s;
                bool closed = false;
                while (true)
                {
                    D2 end = kept[current].b;
                    if (end.Equals(loop[0]))
                    {
                        closed = true;
                        break;
                    }
                    loop.Add(end);
                    int next = -1;
                    double bestTurn = double.NegativeInfinity;
                    if (outgoing.TryGetValue(end, out List<int> candidates))
                    {
                        double inX = end.X - kept[current].a.X, inY = end.Y - kept[current].a.Y;
                        foreach (int c in candidates)
                        {
                            if (used[c])
                            {
                                continue;
                            }
                            double outX = kept[c].b.X - end.X, outY = kept[c].b.Y - end.Y;
                            // Leftmost turn keeps rings that only touch at a point apart.
                            double turn = Math.Atan2(Cross(inX, inY, outX, outY), inX * outX + inY * outY);
                            if (turn > bestTurn)
                            {
                                bestTurn = turn;
                                next = c;
                            }
                        }
                    }
                    if (next < 0)
                    {
                        break;
                    }
                    used[next] = true;
                    current = next;
                }
                if (closed && loop.Count >= 3)
                {
                    loops.Add(loop.ToArray());
                }
            }
            return loops;
        }

        #endregion
    }
}
