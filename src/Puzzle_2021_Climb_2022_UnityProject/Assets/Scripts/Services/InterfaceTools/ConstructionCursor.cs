/*
 * Resolves a 2D cursor position against the navigation geometry for the construction tools. Snap
 * tries the enabled modes in priority order: path-node centres, then path edges, then zone
 * borders, each only when no path snap was found yet. The position then moves to the snap point.
 * Each search scans every candidate and keeps the nearest one strictly within SnapDistance, also
 * giving a direction and a normal to place connected pieces.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;

/// <summary>
/// Snaps the cursor of the construction tools to what a construction connects to:
/// the center of a path node, the edge of a path, the border of a zone
/// </summary>
public class ConstructionCursor
{
    public float SnapDistance = 4f;
    public bool SnapToPathEdge;
    public bool SnapToZoneEdge;
    public bool SnapToNavNodeCenter;

    public bool SnapToPoint(Vector2 a_cursor, Vector2 a_target)
    {
        // Strict comparison: a point exactly SnapDistance away does not snap.
        return Vector2.Distance(a_cursor, a_target) < SnapDistance;
    }

    public CursorSnapResult Snap(Vector2 a_cursor)
    {
        CursorSnapResult result = new CursorSnapResult { Position = a_cursor };

        if (SnapToNavNodeCenter)
        {
            result.PathSnap = SnapOnNode(a_cursor);
        }

        if (result.PathSnap == null && SnapToPathEdge)
        {
            result.PathSnap = SnapOnPath(a_cursor);
        }

        if (result.PathSnap == null && SnapToZoneEdge)
        {
            result.ZoneSnap = SnapOnZone(a_cursor);
        }

        if (result.PathSnap != null)
        {
            result.Position = result.PathSnap.Position;
        }
        else if (result.ZoneSnap != null)
        {
            result.Position = result.ZoneSnap.Position;
        }

        return result;
    }

    private PathSnapInfo SnapOnNode(Vector2 a_cursor)
    {
        PathSnapInfo best = null;
        // The bar starts at SnapDistance and drops to each hit's distance, so the last kept node
        // is the nearest; on a tie the earlier one stays.
        float bestDistance = SnapDistance;

        foreach (NavigationPathNode node in Game.NavigationGeometryService.PathNodes)
        {
            float distance = Vector2.Distance(node.Position, a_cursor);
            if (distance >= bestDistance)
            {
                continue;
            }

            bestDistance = distance;
            best = new PathSnapInfo { PathNode = node, Position = node.Position };

            if (node.ConnectedPaths.Count > 0)
            {
                // On a path's end: the normal goes on along the path, out of it
                NavigationPath path = node.ConnectedPaths[0];
                CurveSamplePoint sample = path.Geometry.Curve.GetClosestPoint(node.Position);
                best.Path = path;
                best.Time = sample.Time;
                best.Direction = sample.Direction;
                // A sample time under 0.5 counts as the curve's start, so the normal is
                // -Direction. For example, a node at time 0 points backwards, while one at time 1
                // keeps Direction.
                best.Normal = sample.Time < 0.5f ? -sample.Direction : sample.Direction;
            }
            else
            {
                // With no path there is no direction, so the normal points from the node to the
                // cursor. Vector2.up covers a cursor exactly on the node, where the difference is
                // zero.
                best.Normal = distance > 0f ? (a_cursor - node.Position).normalized : Vector2.up;
                best.Direction = best.Normal;
            }
        }

        return best;
    }

    private PathSnapInfo SnapOnPath(Vector2 a_cursor)
    {
        PathSnapInfo best = null;
        float bestDistance = SnapDistance;

        foreach (NavigationPath path in Game.NavigationGeometryService.Paths)
        {
            ICurve curve = path.Geometry.Curve;
            CurveSamplePoint closest = curve.GetClosestPoint(a_cursor);

            // Half width is taken between the two border curves at the same curve time. For
            // example, borders 6 apart give 3, so a cursor 5 from the centre line is 2 from the
            // edge.
            float halfWidth = 0.5f * Vector2.Distance(path.Geometry.LeftBorderCurve.GetAtTime(closest.Time), path.Geometry.RightBorderCurve.GetAtTime(closest.Time));
            // Clamped at 0, so a cursor anywhere on a path's surface scores 0. On overlapping
            // paths the first one listed then keeps the snap.
            float distanceToEdge = Mathf.Max(0f, Vector2.Distance(closest.Position, a_cursor) - halfWidth);
            if (distanceToEdge >= bestDistance)
            {
                continue;
            }

            // The normal points to the side of the path where the cursor is
            Vector2 normal = closest.Direction.OrthogonalRight();
            if (Vector2.Dot(a_cursor - closest.Position, normal) < 0f)
            {
                normal = -normal;
            }

            bestDistance = distanceToEdge;
            best = new PathSnapInfo
            {
                Path = path,
                Time = closest.Time,
                Position = closest.Position,
                Direction = closest.Direction,
                Normal = normal
            };
        }

        return best;
    }

    private ZoneSnapInfo SnapOnZone(Vector2 a_cursor)
    {
        ZoneSnapInfo best = null;
        float bestDistance = SnapDistance;

        foreach (NavigationAreaGroup areaGroup in Game.NavigationGeometryService.AreaGroups)
        {
            Vector2 border = PolygonHelper.ClosestOnPolygon(areaGroup.Polygon, a_cursor);

            float distance = Vector2.Distance(border, a_cursor);
            // A zero distance is skipped because the normal divides by it, so a cursor exactly on
            // a border gets no snap from that zone.
            if (distance >= bestDistance || distance <= 0f)
            {
                continue;
            }

            // The normal points out of the zone
            Vector2 normal = (a_cursor - border) / distance;
            // cursor minus border points towards the cursor, which is inwards when the cursor is
            // inside the polygon, hence the flip.
            if (areaGroup.Polygon.Contains(a_cursor))
            {
                normal = -normal;
            }

            bestDistance = distance;
            best = new ZoneSnapInfo { AreaGroup = areaGroup, Position = border, Normal = normal };
        }

        return best;
    }
}
