/*
 * Builds snap candidates for building placement near the cursor, one kind for navigation path
 * borders and one for navigation zone borders. Each method walks its whole collection, skips
 * entries whose bounds lie more than MaxDistance away, and yields a placement only when the cursor
 * is close enough to a border. Results are produced lazily, so each enumeration re-reads the
 * current paths and zones.
 */
using DORBEDEX.Unity.Geometry.Curves;

using UnityEngine;

using System.Collections.Generic;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;

public static class BuildingPlacementHelper
{
    /// <summary>
    /// Coarse bounds prefilter shared by both searches; an entry still has to pass its own snapping
    /// test.
    /// </summary>
    private const float MaxDistance = 50.0f;

    public static IEnumerable<PathBorderPlacement> PlaceOnPathBorder(Vector2 cursorPosition, float snappingDistance) {
        foreach (var path in Game.NavigationGeometryService.Paths) {
            if (path.Geometry.Curve.Bounds.Distance(cursorPosition) <= MaxDistance) {
                // The closest point on the path's centre curve supplies a time parameter, and that
                // same time is used to sample both border curves.
                CurveSamplePoint pathPoint = path.Geometry.Curve.GetClosestPoint(cursorPosition);

                PathBorderPlacement.BorderSide side = PathBorderPlacement.BorderSide.Right;
                // A negative cross sign puts the cursor on the Left; zero or positive gives Right,
                // so a cursor exactly on the centre line snaps to the right border.
                if (VectorHelper.CrossDetSign(cursorPosition - pathPoint.Position, pathPoint.Direction) < 0) {
                    side = PathBorderPlacement.BorderSide.Left;
                }

                ICurve borderCurve = side == PathBorderPlacement.BorderSide.Left ? path.Geometry.LeftBorderCurve : path.Geometry.RightBorderCurve;

                // The path width is measured at the snapped time as the distance between the left
                // and right border points.
                float borderWidht = Vector2.Distance(path.Geometry.LeftBorderCurve.GetAtTime(pathPoint.Time), path.Geometry.RightBorderCurve.GetAtTime(pathPoint.Time));
                float distanceFromCenter = Vector2.Distance(pathPoint.Position, cursorPosition);
                float distanceFromBorder = Vector2.Distance(borderCurve.GetAtTime(pathPoint.Time), cursorPosition);
                // Snaps when the cursor is on the path itself or near the chosen border. For
                // example, with width 8 and snapping distance 10, a cursor 3 from the centre
                // passes because 3 < 4, and a cursor 7 from the centre and 2 from the border also
                // passes.
                if (distanceFromCenter < borderWidht * 0.5f || distanceFromBorder < snappingDistance) {
                    yield return PathBorderPlacement.Create(path, side, pathPoint.Time);
                }
            }
        }
    }

    public static IEnumerable<ZoneBorderPlacement> PlaceOnZoneBorder(Vector2 cursorPosition, float snappingDistance) {
        foreach (NavigationZone zone in Game.NavigationSystem.Zones.Values) {
            if (zone.Polygon.Bounds.Distance(cursorPosition) <= MaxDistance) {
                // Takes the nearest point on the zone outline and its edge. The test is strict, so
                // a cursor exactly at the snapping distance is rejected.
                zone.Polygon.ClosestOnPolygon(cursorPosition, out Vector2 closestPoint, out Vector2 closestEdge);
                if (Vector2.Distance(closestPoint, cursorPosition) < snappingDistance) {
                    yield return ZoneBorderPlacement.Create(zone, closestPoint, closestEdge);
                }
            }
        }
    }
}
