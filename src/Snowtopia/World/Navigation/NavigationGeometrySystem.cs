/*
 * Keeps the editable navigation geometry (area groups owned by a NavigationAreaSystem, paths with
 * their path nodes, and extra border polygons) and derives node topology and border-pole instances
 * from it. Area events from the zone system arrive through the private handlers. These
 * re-intersect paths with the changed group and insert a node at each crossing, keeping one record
 * per path/group pair so the nodes can be torn down later. Every geometry change only sets
 * DirtyBorders, and RebuildBorders does the costly union when a caller runs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORBEDEX;
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Unity.Geometry.Polygon;
using Snowtopia.Graphics.Instancing;

public class NavigationGeometrySystem
{
    private List<NavigationPath> m_paths;
    private List<NavigationPathNode> m_pathNodes;
    /// <summary>
    /// One record per intersected path/area-group pair, holding the nodes created at its crossings;
    /// UpdatePathZoneIntersection replaces it and zone deletion drops it.
    /// </summary>
    private List<NavigationGeometrySystemZonePathIntersection> m_intersections;
    /// <summary>
    /// Polygons supplied through AddBorderElement, merged with zones and path corridors in
    /// RebuildBorders.
    /// </summary>
    private List<Polygon> m_extraBorderGeometry;

    private GameObject root;

    public List<NavigationAreaGroup> AreaGroups { get { return ZoneSystem.AreaGroups; } }

    public List<NavigationPath> Paths { get { return m_paths; } }

    public List<NavigationPathNode> PathNodes { get { return m_pathNodes; } }
    public bool HoldOnBorderGeneration { get; set; }

    /// <summary>
    /// Set on every geometry change and cleared at the end of RebuildBorders; this class never
    /// rebuilds on its own.
    /// </summary>
    public bool DirtyBorders { get; set; }

    private IterationBuffer<Vector3> m_borderInstances = new IterationBuffer<Vector3>();

    public event Action OnGeometryChanged;
    public event Action<NavigationAreaGroup> OnZoneCreated;
    public event Action<NavigationAreaGroup> OnZoneDeleted;
    public event Action<NavigationAreaGroup> OnZoneModified;
    
    public event Action<NavigationPathNode> OnPathNodeCreated;
    public event Action<NavigationPathNode> OnPathNodeDeleted;

    public NavigationGeometrySystem()
    {
        m_paths = new List<NavigationPath>();
        m_pathNodes = new List<NavigationPathNode>();
        m_intersections = new List<NavigationGeometrySystemZonePathIntersection>();
        m_extraBorderGeometry = new List<Polygon>();
        ZoneSystem = new NavigationAreaSystem();
        ZoneSystem.OnAreaCreated += ZoneSystem_OnZoneCreated;
        ZoneSystem.OnAreaModified += ZoneSystem_OnZoneModified;
        ZoneSystem.OnAreaDeleted += ZoneSystem_OnZoneDeleted;
        // Subscribing to its own event makes every raise of OnGeometryChanged mark the borders
        // dirty, even with no outside listeners.
        OnGeometryChanged += NavigationGeometrySystem_OnGeometryChanged;
    }

    private void NavigationGeometrySystem_OnGeometryChanged()
    {
        MarkBordersDirty();
    }

    public void MarkBordersDirty()
    {
        DirtyBorders = true;
    }

    /// <summary>
    /// Gathers every area group polygon, a corridor and two round caps per path, and the extra
    /// border polygons, unions them, then places an instance at each sampled outline point. The
    /// samples are snapped to terrain height. It checks neither DirtyBorders nor
    /// HoldOnBorderGeneration, so callers decide when it runs.
    /// </summary>
    public void RebuildBorders()
    {
        var instances = new List<InstanceTransform>(20000);

        var borderGeometry = new List<Polygon>(
            AreaGroups.Select(z => z.Polygon));

        foreach (var path in m_paths)
        {
            const float SPACING = 2f;
            
            var leftPoints = DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint.DistributePointsStable(path.Geometry.LeftBorderCurve, SPACING);
            var rightPoints = DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint.DistributePointsStable(path.Geometry.RightBorderCurve, SPACING);

            List<Vector2> corridorPolyPoints = new List<Vector2>();
            corridorPolyPoints.AddRange(leftPoints.Select(p => p.Position));
            // Left points forward, then right points reversed, walk around the corridor as one
            // closed ring; appending the right side forward would make the outline cross itself.
            corridorPolyPoints.AddRange(rightPoints.Select(p => p.Position).Reverse());

            borderGeometry.Add(new Polygon() { Points = corridorPolyPoints.ToArray() });
            
            var leftPoint = path.Geometry.LeftBorderCurve.Start;
            var rightPoint = path.Geometry.RightBorderCurve.Start;
            var distance1 = Vector2.Distance(leftPoint.Position, rightPoint.Position);
            // The cap is a 16-sided circle at the centerline end with radius half the border gap
            // there. For example, borders 6 apart give a radius of 3, which rounds off the
            // corridor's flat end.
            borderGeometry.Add(PolygonHelper.FromCircle(path.Geometry.Curve.Start.Position, distance1 * 0.5f, 16));

            leftPoint = path.Geometry.LeftBorderCurve.End;
            rightPoint = path.Geometry.RightBorderCurve.End;
            var distance2 = Vector2.Distance(leftPoint.Position, rightPoint.Position);
            borderGeometry.Add(PolygonHelper.FromCircle(path.Geometry.Curve.End.Position, distance2 * 0.5f, 16));
        }

        foreach (var polygon in m_extraBorderGeometry)
        {
            borderGeometry.Add(polygon);
        }

        // Overlapping shapes merge here so poles follow only the outer edges, not the seams where
        // a path meets a zone.
        var unions = PolygonHelper.UnionComplex(borderGeometry);

        foreach(var polygon in unions)
        {
            var polyList = new List<Vector2>(polygon.Points);
            polyList.Add(polyList.First());
            // Samples the merged outline with a spacing argument of 5; each sample becomes one
            // instance at scale 0.85.
            var points = PolygonHelper.DistributePoints(polygon, 5);

            foreach (var point in points)
            {
                var p = World.Terrain.GetExactPositionAt(point);

                instances.Add(new InstanceTransform() { Position = p, Scale = 0.85f });
            }
        }

        Game.BorderSystem.SetInstances(instances.ToArray());

        DirtyBorders = false;
    }

    /// <summary>
    /// Returns null without instantiating when the position is outside the terrain; otherwise loads
    /// the SlopePole prefab, places it at the terrain point and parents it under parent.
    /// </summary>
    public static GameObject CreatePole(GameObject parent, Vector2 pos2D)
    {
        if (World.Terrain.Contains(pos2D) == false)
        {
            return null;
        }

        var geometry = World.Terrain.GetGeometryAt(pos2D);
        
        var prefab = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/SlopePole"));
        prefab.transform.position = geometry.Position;
        prefab.transform.parent = parent.transform;
        return prefab;
    }

    public NavigationArea CreateArea(Polygon polygon, float height)
    {
        
        return ZoneSystem.CreateArea(polygon, height);

    }

    public NavigationAreaGroup RestoreAreaGroup(NavigationGraphData.V1.NavigationZoneData zoneData)
    {
        return ZoneSystem.RestoreAreaGroup(zoneData.Areas);
    }

    public void RemoveArea(NavigationArea area)
    {
        ZoneSystem.RemoveArea(area);

    }

    /// <summary>
    /// Reuses before creating, in this order. First, any node closer than 1 unit: an existing node
    /// at (10,10) answers a request at (10.5,10). Second, a point on a path curve closer than 1
    /// unit, checked only for paths whose curve bounds contain the position; this splits that path
    /// through CreateNodeOnPath. Otherwise a free node with no area group is created.
    /// </summary>
    public NavigationPathNode CreateNode(Vector2 position)
    {
        const int MERGE_DISTANCE = 1;

        foreach (var n in m_pathNodes)
        {
            if (Vector2.Distance(n.Position, position) < MERGE_DISTANCE)
            {
                return n;
            }
        }

        foreach (var path in m_paths)
        {
            if (Bounds2D.Contains(path.Geometry.Curve.Bounds, position) == true)
            {
                var point = path.Geometry.Curve.GetClosestPoint(position);

                if (Vector2.Distance(point.Position, position) < MERGE_DISTANCE)
                {
                    return CreateNodeOnPath(path, point.Time);
                }
            }
        }

        var node = new NavigationPathNode();
        node.Position = position;
        node.ConnectedAreaGroup = null;
        node.ConnectedPaths = new List<NavigationPath>();

        m_pathNodes.Add(node);

        if (OnPathNodeCreated != null)
        {
            OnPathNodeCreated(node);
        }

        return node;
    }

    /// <summary>
    /// Resolves the curve position at pathTime and reuses any node of this path within 0.5 units;
    /// otherwise it creates and announces a node, then inserts it into the path at pathTime.
    /// </summary>
    public NavigationPathNode CreateNodeOnPath(NavigationPath path, float pathTime)
    {
        var position = path.Geometry.Curve.GetAtTime(pathTime);

        const float MERGE_DISTANCE = 0.5f;

        foreach (var n in path.Nodes)
        {
            if (Vector2.Distance(n.Position, position) < MERGE_DISTANCE)
            {
                return n;
            }
        }


        var node = new NavigationPathNode();
        node.Position = position;
        node.ConnectedAreaGroup = null;
        node.ConnectedPaths = new List<NavigationPath>();

        m_pathNodes.Add(node);

        if (OnPathNodeCreated != null)
        {
            OnPathNodeCreated(node);
        }

        path.InsertNode(node, pathTime);

        return node;
    }

    /// <summary>
    /// No merge check here; the node is tied to the given group, which NavigationSystem uses to put
    /// its mirror node in that zone.
    /// </summary>
    public NavigationPathNode CreateNodeOnZone(NavigationAreaGroup zone, Vector2 position)
    {
        var node = new NavigationPathNode();
        node.Position = position;
        node.ConnectedAreaGroup = zone;
        node.ConnectedPaths = new List<NavigationPath>();

        m_pathNodes.Add(node);

        if (OnPathNodeCreated != null)
        {
            OnPathNodeCreated(node);
        }

        return node;
    }

    /// <summary>
    /// Ignores nodes not registered here, and iterates a copy so the loop does not depend on
    /// whether path.RemoveNode edits node.ConnectedPaths.
    /// </summary>
    public void RemoveNode(NavigationPathNode node)
    {
        if (m_pathNodes.Contains(node) == false)
            return;

        var pathArray = node.ConnectedPaths.ToArray();

        foreach (var path in pathArray)
        {
            path.RemoveNode(node);
        }

        m_pathNodes.Remove(node);

        if (OnPathNodeDeleted != null)
        {
            OnPathNodeDeleted(node);
        }
    }

    /// <summary>
    /// Intersects the new path with every existing area group so its crossings get nodes at once,
    /// then raises OnGeometryChanged.
    /// </summary>
    public NavigationPath CreatePath(NavigationPathGeometry geometry, NavigationPathNode startNode, NavigationPathNode endNode)
    {
        var path = new NavigationPath(geometry, startNode, endNode);
        m_paths.Add(path);

        foreach (var areaGroup in ZoneSystem.AreaGroups)
        {
            UpdatePathZoneIntersection(areaGroup, path);
        }

        if (OnGeometryChanged != null)
        {
            OnGeometryChanged();
        }

        return path;
    }

    public void RemovePath(NavigationPath path)
    {
        // Snapshot taken before Destroy so the former nodes can still be visited whatever Destroy
        // does to path.Nodes.
        var nodesBefore = path.Nodes.ToArray();

        path.Destroy();

        foreach (var node in nodesBefore)
        {
            DisconnectPathNode(node);
        }

        m_paths.Remove(path);

        if (OnGeometryChanged != null)
        {
            OnGeometryChanged();
        }
    }

    /// <summary>
    /// Prunes a node that no longer joins anything. With zero connected paths it is removed. With
    /// exactly one path it is removed only when it is neither that path's first nor last node, such
    /// as a crossing node in the middle of a surviving path. Nodes on two or more paths are kept.
    /// </summary>
    private void DisconnectPathNode(NavigationPathNode node)
    {
        if (node.ConnectedPaths.Count == 0)
        {
            RemoveNode(node);
        }
        else if (node.ConnectedPaths.Count == 1)
        {
            var path = node.ConnectedPaths[0];
            var index = path.Nodes.IndexOf(node);
            if (index != 0 && index != path.Nodes.Count - 1)
            {
                path.RemoveNode(node);
                RemoveNode(node);
            }
        }
    }

    public void AddBorderElement(Polygon polygon)
    {
        m_extraBorderGeometry.Add(polygon);

        if (OnGeometryChanged != null)
        {
            OnGeometryChanged();
        }
    }

    public void RemoveBorderElement(Polygon polygon)
    {
        m_extraBorderGeometry.Remove(polygon);

        if (OnGeometryChanged != null)
        {
            OnGeometryChanged();
        }
    }


    /// <summary>
    /// A position counts as inside when it lies in the polygon or within 1 unit of its outline; a
    /// point 0.6 units outside an edge still returns true.
    /// </summary>
    public bool QueryZoneContainsPosition(NavigationAreaGroup zone, Vector2 position)
    {
        if(zone.Polygon.Contains(position) == true)
        {
            return true;
        }

        const int MERGE_DISTANCE = 1;
        var dist = PolygonHelper.DistanceToPolygon(zone.Polygon, position);

        if(dist < MERGE_DISTANCE)
        {
            return true;
        }
        
        return false;
    }

    
    /// <summary>
    /// Returns the first group in AreaGroups order that passes the tolerant test, so the earlier
    /// group wins where groups overlap or touch; null when none does.
    /// </summary>
    public NavigationAreaGroup QueryPosition(Vector2 position)
    {
        foreach (var area in AreaGroups)
        {
            if(QueryZoneContainsPosition(area, position) == true)
            {
                return area;
            }
        }

        return null;
    }
    
   

    /// <summary>
    /// OnZoneCreated must be raised before ProcessZoneChanged. NavigationSystem creates its
    /// NavigationZone in that handler, and the crossing nodes made next raise OnPathNodeCreated,
    /// which looks that zone up by area group.
    /// </summary>
    void ZoneSystem_OnZoneCreated(NavigationAreaGroup zone)
    {
        if (OnGeometryChanged != null)
        {
            OnGeometryChanged();
        }

        if (OnZoneCreated != null)
        {
            OnZoneCreated(zone);
        }
        
        ProcessZoneChanged(zone);
    }

    void ZoneSystem_OnZoneModified(NavigationAreaGroup zone)
    {
        if (OnGeometryChanged != null)
        {
            OnGeometryChanged();
        }

        if (OnZoneModified != null)
        {
            OnZoneModified(zone);
        }
        
        ProcessZoneChanged(zone);
    }

    /// <summary>
    /// Crossing nodes for the group are pruned before listeners hear OnZoneDeleted, while
    /// NavigationSystem still holds the zone. The matching records are copied because the list is
    /// edited inside the loop.
    /// </summary>
    void ZoneSystem_OnZoneDeleted(NavigationAreaGroup zone)
    {
        foreach (var existing in m_intersections.Where(i => i.AreaGroup == zone).ToArray())
        {
            foreach (var node in existing.PathNodes)
            {
                DisconnectPathNode(node);
            }
            m_intersections.Remove(existing);
        }

        if (OnGeometryChanged != null)
        {
            OnGeometryChanged();
        }

        if (OnZoneDeleted != null)
        {
            OnZoneDeleted(zone);
        }
    }

    public NavigationAreaSystem ZoneSystem;

    /// <summary>
    /// Re-intersects every path with one group; the per-pair record keeps repeated changes from
    /// stacking duplicate crossing nodes.
    /// </summary>
    private void ProcessZoneChanged(NavigationAreaGroup zone)
    {
        foreach (var path in m_paths)
        {
            UpdatePathZoneIntersection(zone, path);
        }
    }

    private void ProcessPathChanged(NavigationPath path)
    {
        foreach (var areaGroup in ZoneSystem.AreaGroups)
        {
            UpdatePathZoneIntersection(areaGroup, path);
        }
    }

    /// <summary>
    /// Replaces the record for this path/group pair. Previous crossing nodes are pruned through
    /// DisconnectPathNode, then each new crossing gets a fresh node tied to the group and inserted
    /// into the path at its time.
    /// </summary>
    private void UpdatePathZoneIntersection(NavigationAreaGroup zone, NavigationPath path)
    {
        // remove previous intersection if possible
        var existing = m_intersections.FirstOrDefault(i => i.Path == path && i.AreaGroup == zone);
        if (existing != null)
        {
            foreach (var node in existing.PathNodes)
            {
                DisconnectPathNode(node);
            }
            m_intersections.Remove(existing);
        }

        // apply new intersection
        var result = new NavigationGeometrySystemZonePathIntersection();
        result.Path = path;
        result.AreaGroup = zone;
        result.PathNodes = new List<NavigationPathNode>();

        var intersection = NavGeometryHelper.IntersectPathWithPolygon(path, zone.Polygon);

        foreach (var point in intersection.Intersections)
        {
            // Skips crossings near either path end: the smaller of t and 1−t, times curve length,
            // must reach 2. On a 40-unit curve, t = 0.04 gives 1.6 and is skipped; t = 0.1 gives 4
            // and is kept.
            var lengthOnZone = Mathf.Min(point.PathTime, 1f-point.PathTime) * path.Geometry.Curve.Length;
            const float MIN_PATH_ON_ZONE = 2;
            if (lengthOnZone < MIN_PATH_ON_ZONE)
                continue;

            var node = new NavigationPathNode();
            node.Position = point.Position;
            node.ConnectedAreaGroup = zone;
            node.ConnectedPaths = new List<NavigationPath>();

            m_pathNodes.Add(node);

            if (OnPathNodeCreated != null)
            {
                OnPathNodeCreated(node);
            }
            path.InsertNode(node, point.PathTime);

            result.PathNodes.Add(node);
        }
        // Stored even with no nodes, so the next update for this pair finds and replaces it.
        m_intersections.Add(result);
    }

    /// <summary>
    /// Only marks borders dirty; the rebuild is left to whoever calls RebuildBorders.
    /// </summary>
    public void CommitBorderChanges()
    {
        MarkBordersDirty();
    }
}

public class NavigationPathZoneConnection
{
    public NavigationAreaGroup AreaGroup;
    public NavigationPath Path;
    public float StartTime;
    public float EndTime;
    public bool StartInside;
    public bool StartOnBorder;
    public bool EndInside;
    public bool EndOnBorder;
}

public class PolygonWithHeight
{
    public Polygon Polygon;
    public float Height;

    public PolygonWithHeight(Polygon polygon, float height)
    {
        Polygon = polygon;
        Height = height;
    }
}
