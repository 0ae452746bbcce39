/*
 * Draws a navigation path between two snapped points. Each update moves a cursor object to the
 * mouse, or onto the snapped terrain point until the end is chosen. Snap checks area group
 * outlines first, then path curves. The first two successful clicks store the start and end snaps.
 * A third click creates a node on the zone or path for each end, samples a Hermite curve between
 * them, builds borders 3 units to either side, creates the path and finishes. End destroys the
 * cursor object.
 */
using System;
using DORBEDEX.Unity;
using UnityEngine;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Unity.Geometry.Polygon;

/// <summary>
/// Result of Snap, which sets exactly one of AreaGroup or Path. Direction is the outline normal or
/// the curve direction, and Time is filled only for path snaps.
/// </summary>
public class NodeSnappingInfo
{
    public NavigationAreaGroup AreaGroup;
    public NavigationPath      Path;
    public Vector2             Position;
    public Vector2             Direction;
    public float               Time;
}

public class NavNodeTool : BaseInterfaceTool
{
    /// <summary>
    /// Created in Start and destroyed in End.
    /// </summary>
    private GameObject m_cursorObject;

    /// <summary>
    /// Start and end are fixed by the first two successful clicks; the current snap is recomputed
    /// on each update outside the GUI.
    /// </summary>
    private NodeSnappingInfo m_startSnapInfo;
    private NodeSnappingInfo m_endSnapInfo;
    private NodeSnappingInfo m_currentSnapInfo;
    
    public override void Start()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Cursor");
        m_cursorObject = Game.WorldService.Instantiate<GameObject>("Interface", prefab);
    }

    public override void OnUpdate(InterfaceToolContext context)
    {
        if (context.MouseIsOverGUI)
        {
            return;
        }
        
        // Cleared before the cursor check, so a click made with no cursor position cannot reuse an
        // old snap.
        m_currentSnapInfo = null;
        if (!context.HasCursorPosition)
        {
            return;
        }

        m_cursorObject.transform.position = context.CursorPosition3D;

        m_currentSnapInfo = Snap(context.CursorPosition2D);
        
        // The cursor sticks to the snapped point only until the end is picked; after that it
        // follows the raw cursor position.
        if (m_currentSnapInfo != null && m_endSnapInfo == null)
        {
            m_cursorObject.transform.position = World.Terrain.GetExactPositionAt(m_currentSnapInfo.Position);
        }
    }

    public override void OnClick(InterfaceToolContext context)
    {
        // Clicks without a snap are ignored while the start and end are being picked.
        if (m_startSnapInfo == null)
        {
            if (m_currentSnapInfo != null)
            {
                m_startSnapInfo = m_currentSnapInfo;
            }
            return;
        }

        if (m_endSnapInfo == null)
        {
            if (m_currentSnapInfo != null)
            {
                m_endSnapInfo = m_currentSnapInfo;
            }
            return;
        }

        // The third click builds the path wherever it lands.
        if (m_startSnapInfo != null && m_endSnapInfo != null)
        {
            NavigationPathNode startNode = null;
            if (m_startSnapInfo.AreaGroup != null)
            {
                startNode = Game.NavigationGeometryService.CreateNodeOnZone(m_startSnapInfo.AreaGroup, m_startSnapInfo.Position);
            }
            else if (m_startSnapInfo.Path != null)
            {
                startNode = Game.NavigationGeometryService.CreateNodeOnPath(m_startSnapInfo.Path, m_startSnapInfo.Time);
            }
            
            NavigationPathNode endNode = null;
            if (m_endSnapInfo.AreaGroup != null)
            {
                endNode = Game.NavigationGeometryService.CreateNodeOnZone(m_endSnapInfo.AreaGroup, m_endSnapInfo.Position);
            }
            else if (m_endSnapInfo.Path != null)
            {
                endNode = Game.NavigationGeometryService.CreateNodeOnPath(m_endSnapInfo.Path, m_endSnapInfo.Time);
            }

            // For a start on a zone, the outline normal is negated before use as the start
            // direction. Path starts use the curve direction as is, and the end direction is never
            // flipped.
            int directionFactor = m_startSnapInfo.AreaGroup != null ? -1 : 1;

            NavigationPathGeometry geometry = new NavigationPathGeometry();

            // Control points use the created nodes' positions, not the raw snap positions.
            CurveControlPoint3D c1 = new CurveControlPoint3D
            {
                Position = startNode.Position.FromHorizontal(),
                Direction = directionFactor * m_startSnapInfo.Direction.FromHorizontal()
            };
            
            CurveControlPoint3D c2 = new CurveControlPoint3D
            {
                Position = endNode.Position.FromHorizontal(),
                Direction = m_endSnapInfo.Direction.FromHorizontal()
            };

            // The sampled Hermite curve becomes the path's centre line.
            CurveSamplePoint[] samplePoints = HermiteInterpolationHelper.Sample(c1, c2, 1.0f);
            geometry.Curve = new SampledCurve(samplePoints);

            // Each border point is the centre sample shifted 3 units along its left orthogonal,
            // plus for the left border and minus for the right, keeping Time and Distance. For
            // example, centre (5,5) with orthogonal (0,1) gives (5,8) and (5,2).
            float halfWidth = 3.0f;
            
            var leftPoints  = new System.Collections.Generic.List<CurveSamplePoint>();
            var rightPoints = new System.Collections.Generic.List<CurveSamplePoint>();
            
            foreach (CurveSamplePoint p in samplePoints)
            {
                Vector2 orthogonal = p.Direction.OrthogonalLeft();
                
                leftPoints.Add(new CurveSamplePoint
                {
                    Time = p.Time,
                    Distance = p.Distance,
                    Position = p.Position + orthogonal * halfWidth,
                    Direction = p.Direction
                });
                
                rightPoints.Add(new CurveSamplePoint
                {
                    Time = p.Time,
                    Distance = p.Distance,
                    Position = p.Position - orthogonal * halfWidth,
                    Direction = p.Direction
                });
            }

            geometry.LeftBorderCurve = new SampledCurve(leftPoints);
            geometry.RightBorderCurve = new SampledCurve(rightPoints);

            // Links the new path to both created nodes.
            Game.NavigationGeometryService.CreatePath(geometry, startNode, endNode);
            
            Finished = true;
        }
    }

    public override void OnCancel(InterfaceToolContext context)
    {
        Finished = true;
    }

    public override void End()
    {
        UnityEngine.Object.DestroyImmediate(m_cursorObject);
    }

    public NodeSnappingInfo Snap(Vector2 position)
    {
        // The first area group within 1.5 units wins, then the first path. Area outlines therefore
        // take priority over nearby paths, and the order of the service's collections decides
        // ties.
        float snapThreshold = 1.5f;
        Vector2 projectedPoint, normal;

        foreach (NavigationAreaGroup areaGroup in Game.NavigationGeometryService.AreaGroups)
        {
            PolygonHelper.ClosestOnPolygon(areaGroup.Polygon, position, out projectedPoint, out normal);
            if (Vector2.Distance(position, projectedPoint) < snapThreshold)
            {
                return new NodeSnappingInfo
                {
                    AreaGroup = areaGroup,
                    Position = projectedPoint,
                    Direction = normal
                };
            }
        }

        foreach (NavigationPath path in Game.NavigationGeometryService.Paths)
        {
            var sample = path.Geometry.Curve.GetClosestPoint(position);
            if (Vector2.Distance(position, sample.Position) < snapThreshold)
            {
                return new NodeSnappingInfo
                {
                    Path = path,
                    Position  = sample.Position,
                    Direction = sample.Direction,
                    Time      = sample.Time
                };
            }
        }
        
        // Nothing lies within the threshold.
        return null;
    }
}
