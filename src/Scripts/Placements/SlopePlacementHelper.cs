/*
 * Finds candidate slope placements near a cursor, with one lazy sequence each for path points,
 * path nodes and zone borders. Each sequence is evaluated only when enumerated, against the
 * navigation data current at that moment. A sequence may yield several candidates, at most one per
 * path, node or zone. Paths and zones whose bounds lie farther than MaxDistance from the cursor
 * are skipped before any closer geometry test.
 */
using System.Collections.Generic;
using UnityEngine;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;

public static class SlopePlacementHelper
{
    const float MaxDistance = 50f;

    public static IEnumerable<SlopePathPlacement> PlaceOnPath(UnityEngine.Vector2 cursorPosition, float snappingDistance)
    {
        foreach (var path in Game.NavigationGeometryService.Paths)
        {
            if (path.Geometry.Curve.Bounds.Distance(cursorPosition) > MaxDistance)
                continue;

            var closestPointOnPath = path.Geometry.Curve.GetClosestPoint(cursorPosition);

            PathBorderPlacement.BorderSide sideToUse = PathBorderPlacement.BorderSide.Right;

            // The sign of the cross determinant between the cursor offset and the path direction
            // tells the side: negative picks the left border, while zero or positive picks the
            // right.
            if( (cursorPosition - closestPointOnPath.Position).CrossDetSign(closestPointOnPath.Direction) < 0)
                sideToUse = PathBorderPlacement.BorderSide.Left;

            var borderCurveToUse = sideToUse == PathBorderPlacement.BorderSide.Left ? path.Geometry.LeftBorderCurve : path.Geometry.RightBorderCurve;

            // Attempt to find the border of the path first.
            // But keep in mind that this is not exactly what we want.
            float pathWidth = UnityEngine.Vector2.Distance(path.Geometry.LeftBorderCurve.GetAtTime(closestPointOnPath.Time), path.Geometry.RightBorderCurve.GetAtTime(closestPointOnPath.Time));
            float distanceByCenter = UnityEngine.Vector2.Distance(closestPointOnPath.Position, cursorPosition);
            float distanceByBorder = UnityEngine.Vector2.Distance(borderCurveToUse.GetAtTime(closestPointOnPath.Time), cursorPosition);

            // Accepted within half the path width of the centre or within snapping distance of the
            // chosen border. With a width of 8 and the cursor 6 from the centre, the first test
            // fails; if that border lies 4 from the centre, the cursor is 2 from it and passes
            // with a snapping distance of 3.
            if (distanceByCenter < pathWidth * 0.5f || distanceByBorder < snappingDistance)
            {
                yield return SlopePathPlacement.Create(path, closestPointOnPath.Time);
            }
        }
    }

    public static IEnumerable<SlopePathNodePlacement> PlaceOnPathNode(UnityEngine.Vector2 cursorPosition, float snappingDistance)
    {
        foreach(var pathNode in Game.NavigationGeometryService.PathNodes)
        {
            // Nodes have no bounds prefilter and must lie strictly within the snapping distance.
            if(UnityEngine.Vector2.Distance(pathNode.Position, cursorPosition) < snappingDistance)
                yield return SlopePathNodePlacement.Create(pathNode);
        }
    }

    public static IEnumerable<SlopeZoneBorderPlacement> PlaceOnZoneBorder(UnityEngine.Vector2 cursorPosition, float snappingDistance)
    {
        UnityEngine.Vector2 pointProjectedOnBorder = default, forward = default;

        foreach (var zone in Game.NavigationSystem.Zones.Values)
        {
            if (zone.Polygon.Bounds.Distance(cursorPosition) > MaxDistance)
                continue;

            PolygonHelper.ClosestOnPolygon(zone.Polygon, cursorPosition, out pointProjectedOnBorder, out forward);

            if (UnityEngine.Vector2.Distance(pointProjectedOnBorder, cursorPosition) < snappingDistance)
            {
                yield return SlopeZoneBorderPlacement.Create(zone, pointProjectedOnBorder, forward);
            }
        }
    }
}
