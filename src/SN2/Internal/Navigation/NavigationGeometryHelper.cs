/*
 * Tests how a navigation path crosses a polygon and compares two such results.
 * IntersectPathWithPolygon first rejects by bounding boxes and then by a swept outline of the
 * path's width. It then records whether each end lies inside or near the border, and walks the
 * curve in small time steps, logging crossings that alternate between entering and exiting. Equals
 * checks the flags and then each crossing field by field, in order.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The OnBorder flags mean the end point lies closer than one unit to the polygon's border.
/// </summary>
public class PathPolygonIntersectionResult
{
    public bool StartInside;
    public bool StartOnBorder;
    public bool EndInside;
    public bool EndOnBorder;

    public List<PathPolygonIntersection> Intersections;
}

public class PathPolygonIntersection
{
    public Vector2 Position;
    public float PathTime;
    /// <summary>
    /// Each recorded crossing has exactly one of IsEntering or IsExiting set.
    /// </summary>
    public bool IsEntering;
    public bool IsExiting;
}

public static class NavGeometryHelper
{
    public static PathPolygonIntersectionResult IntersectPathWithPolygon(NavigationPath path, Polygon polygon)
    {
        var result = new PathPolygonIntersectionResult();
        result.Intersections = new List<PathPolygonIntersection>();

        if (polygon == null)
            return result;

        if (!path.Geometry.Curve.Bounds.Intersects(polygon.Bounds))
            return result;

        // Serves as both the border tolerance and the radius of the end caps, in the units of the
        // path positions.
        float borderWidth = 1f;
        var startPoly = PolygonHelper.FromCircle(path.Geometry.Curve.Start.Position, borderWidth, 16);
        var endPoly = PolygonHelper.FromCircle(path.Geometry.Curve.End.Position, borderWidth, 16);

        var borderLeftPoints = DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint.DistributePoints(path.Geometry.LeftBorderCurve, 2f);
        var borderRightPoints = DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint.DistributePoints(path.Geometry.RightBorderCurve, 2f);
        // The left border points in order, followed by the right border points reversed, trace the
        // path's outline as one closed ring. The 16-sided caps round off both ends.
        var borderPoly = new Polygon(borderLeftPoints.Select(p => p.Position).Concat(borderRightPoints.Select(p => p.Position).Reverse()));
        var sweptPoly = PolygonHelper.Union(PolygonHelper.Union(borderPoly, startPoly), endPoly);

        if (!PolygonHelper.Intersects(sweptPoly, polygon))
            return result;

        float currentTime = 0f;
        // The time step is inverse to the curve length: a curve of length 10 gives 0.05, so up to
        // 20 samples run after time 0.
        float samples = 0.5f / path.Geometry.Curve.Length;
        var pt = path.Geometry.Curve.GetPointAtTime(0f);
        result.StartInside = PolygonHelper.Contains(polygon, pt.Position);
        result.StartOnBorder = PolygonHelper.DistanceToBorder(polygon, pt.Position) < borderWidth;
        pt = path.Geometry.Curve.GetPointAtTime(1f);
        result.EndInside = PolygonHelper.Contains(polygon, pt.Position);
        result.EndOnBorder = PolygonHelper.DistanceToBorder(polygon, pt.Position) < borderWidth;
    
        currentTime += samples;
        while (currentTime <= 1f)
        {
            var ptp = path.Geometry.Curve.GetPointAtTime(currentTime);
            var ptl = path.Geometry.LeftBorderCurve.GetAtTime(currentTime);
            var ptr = path.Geometry.RightBorderCurve.GetAtTime(currentTime);

            // A sample counts as inside if the centre point or either border point is inside, so
            // an edge touching the polygon already counts. The recorded position is still the
            // centre point.
            bool isInside = PolygonHelper.Contains(polygon, ptp.Position) || PolygonHelper.Contains(polygon, ptl) || PolygonHelper.Contains(polygon, ptr);

            if (isInside)
            {
                // Only transitions are logged. The first event is entering if the path started
                // outside and exiting if it started inside, and each later event must be the
                // opposite of the previous one. Example: starting outside, samples out, in, in,
                // out give [entering, exiting].
                if (result.Intersections.Count == 0 && !result.StartInside)
                {
                    result.Intersections.Add(new PathPolygonIntersection()
                    {
                        Position = ptp.Position,
                        PathTime = currentTime,
                        IsEntering = true
                    });
                }
                else if (result.Intersections.Count > 0 && result.Intersections.Last().IsExiting)
                {
                    result.Intersections.Add(new PathPolygonIntersection()
                    {
                        Position = ptp.Position,
                        PathTime = currentTime,
                        IsEntering = true
                    });
                }
            }
            else if (!isInside)
            {
                if (result.Intersections.Count == 0 && result.StartInside)
                {
                    result.Intersections.Add(new PathPolygonIntersection()
                    {
                        Position = ptp.Position,
                        PathTime = currentTime,
                        IsExiting = true
                    });
                }
                else if (result.Intersections.Count > 0 && result.Intersections.Last().IsEntering)
                {
                    result.Intersections.Add(new PathPolygonIntersection()
                    {
                        Position = ptp.Position,
                        PathTime = currentTime,
                        IsExiting = true
                    });
                }
            }

            currentTime += samples;
        }

        return result;
    }

    /// <summary>
    /// Times are compared with exact float equality, and results differ if their crossing lists
    /// differ in length, order or any field.
    /// </summary>
    public static bool Equals(PathPolygonIntersectionResult r1, PathPolygonIntersectionResult r2)
    {
        if (r1 == r2)
            return true;

        if (r1 == null || r2 == null)
            return false;

        if (r1.StartInside != r2.StartInside)
            return false;

        if (r1.EndInside != r2.EndInside)
            return false;

        if (r1.StartOnBorder != r2.StartOnBorder)
            return false;

        if (r1.EndOnBorder != r2.EndOnBorder)
            return false;

        // Two null lists count as equal; if exactly one is null, the results are unequal.
        if (r1.Intersections == null || r2.Intersections == null)
            return r1.Intersections == r2.Intersections;

        if (r1.Intersections.Count != r2.Intersections.Count)
            return false;

        for (int i = 0; i < r1.Intersections.Count; i++)
        {
            var a = r1.Intersections[i];
            var b = r2.Intersections[i];
            if (a.Position != b.Position || a.PathTime != b.PathTime || a.IsEntering != b.IsEntering || a.IsExiting != b.IsExiting)
                return false;
        }

        return true;
    }
}
