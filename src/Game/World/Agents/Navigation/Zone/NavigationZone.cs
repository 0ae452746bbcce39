/*
 * Represents a walkable polygon area that links navigation nodes and owns the agent system that
 * steers agents across it, together with grid data for that steering. Adding or removing a node,
 * or reporting a geometry change, only sets a dirty flag. The next Update re-registers the polygon
 * with the world spatial container and rebuilds the movement grids through a chain of jobs, which
 * it completes before returning. Each pair of nodes gets one visitor service per direction,
 * registered on both nodes and filed in a bucket dictionary so it can be looked up and removed
 * later. Destroy removes every node, disposes the grids and releases the spatial registration and
 * the game element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Structures;
using DORBEDEX.Unity.Geometry.Polygon;
using Sirenix.OdinInspector;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public class NavigationZone
{
    /// <summary>
    /// Raised only from NotifyGeometryChanged; node edits set the dirty flag without raising it.
    /// </summary>
    public event Action OnGeometryChanged;
    public event Action<NavigationNode> OnNodeAdded;
    public event Action<NavigationNode> OnNodeRemoved;

    public List<NavigationNode> Nodes;
    public ZoneAgentSystem AgentSystem;
    /// <summary>
    /// Each node maps to the visitor services it takes part in, and each service is filed under
    /// both of its ends.
    /// </summary>
    BucketDictionary<NavigationNode, ZoneVisitorNodeService> m_nodeServices;
    NavigationAreaGroup m_areaGroup;
    
    //Optimisation structures
    TerrainModificationPolygon m_terrainModification;
    SpatialContainerPolygon m_collision;
    public ZoneMovementData MovementData;
    /// <summary>
    /// Checked by Update; it starts true so the first Update registers collision and builds the
    /// grids.
    /// </summary>
    bool m_markGeometryChanged;

    IGameElement m_gameElement;

    public Guid Guid => m_gameElement.Guid;
    public NavigationAreaGroup NavigationAreaGroup => m_areaGroup;
    public DORBEDEX.Unity.Geometry.Polygon.Polygon Polygon => m_areaGroup.Polygon;

    public NavigationZone(Guid guid, NavigationAreaGroup areaGroup)
    {
        m_gameElement = Game.GameElementsContainer.CreateGameElement(guid, "Navigation Zone");
        
        m_areaGroup = areaGroup;

        m_nodeServices = new BucketDictionary<NavigationNode, ZoneVisitorNodeService>();
        Nodes = new List<NavigationNode>();
        AgentSystem = new ZoneAgentSystem(this);

        // Built at once so MovementData is not null before the first Update; RecreateMaps later
        // disposes and replaces it.
        MovementData = new ZoneMovementData(areaGroup.Polygon.Bounds);

        m_markGeometryChanged = true;

        m_gameElement.AddAspect(AgentSystem);
    }

    public void Update()
    {
        // However many edits were made since the last call, the rebuild runs at most once per
        // Update.
        if (m_markGeometryChanged)
        {
            if (m_collision != null)
            {
                // The old registration is dropped first so the zone polygon is not held in the
                // container twice.
                World.SpatialContainer.Unregister(m_collision);
            }
            m_collision = World.SpatialContainer.Register(m_areaGroup.Polygon, (int)Game.Data.Layers.NavigationZone, this);
            m_markGeometryChanged = false;
            RecreateMaps();
        }
    }

    /// <summary>
    /// Builds a fresh ZoneMovementData sized to the polygon bounds and fills it on worker threads
    /// in order: the inside-zone mask, then obstacles on the NavigationBlocked layer, then the
    /// per-cell movement classification. The distance field and one influence map per node then run
    /// off that classification. Everything is completed before returning, so callers can read the
    /// data at once.
    /// </summary>
    private void RecreateMaps()
    {
        if(MovementData != null) MovementData.Dispose();
        MovementData = new ZoneMovementData(Polygon.Bounds);

        JobHandle jobHandle;
        jobHandle = MovementData.ScheduleComputeInsideZone(Polygon);
        jobHandle = MovementData.ScheduleComputeObstacles(World.SpatialContainer, (int)Game.Data.Layers.NavigationBlocked, jobHandle);
        jobHandle = MovementData.ScheduleComputeCellMovement(jobHandle);
        
        // The distance field and every node influence depend only on jobHandle and may run
        // concurrently; their handles are combined so one Complete waits for all of them.
        JobHandle distanceField = new JobHandle();
        distanceField = MovementData.ScheduleComputeDistanceField(jobHandle);

        foreach (var node in Nodes)
        {
            distanceField = JobHandle.CombineDependencies(
                distanceField, 
                MovementData.ScheduleComputeNodeInfluence(node, jobHandle));
        }

        distanceField.Complete();
    }

    /// <summary>
    /// Searches the services filed under the entry node for one whose ExitNode matches;
    /// FirstOrDefault yields the default value when none does.
    /// </summary>
    public ZoneVisitorNodeService GetLinkService(NavigationNode from, NavigationNode to)
    {
        return m_nodeServices[from].FirstOrDefault(s => s.ExitNode == to);
    }

    /// <summary>
    /// Before the new node is added, it is paired with each existing node in both directions, so a
    /// zone with n nodes gains 2n services; for example, a third node added to two creates four
    /// services.
    /// </summary>
    public void AddNode(NavigationNode node)
    {
        foreach(var otherNode in Nodes)
        {
            var visitorService = new ZoneVisitorNodeService(this, node, otherNode);
            node.RegisterService(visitorService);
            var visitorService2 = new ZoneVisitorNodeService(this, otherNode, node);
            otherNode.RegisterService(visitorService2);
            m_nodeServices.Add(node, visitorService);
            m_nodeServices.Add(node, visitorService2);
            m_nodeServices.Add(otherNode, visitorService);
            m_nodeServices.Add(otherNode, visitorService2);
        }
        // Added after the loop so the node is never paired with itself.
        Nodes.Add(node);
        m_markGeometryChanged = true;
        OnNodeAdded?.Invoke(node);
    }

    /// <summary>
    /// Agents heading to the node are notified first, then each service filed under it is
    /// unregistered from its entry node, and the node's bucket is dropped.
    /// </summary>
    public void RemoveNode(NavigationNode node)
    {
        Nodes.Remove(node);
        AgentSystem.NotifyNodeRemoved(node);
        foreach(ZoneVisitorNodeService service in m_nodeServices[node])
        {
            service.EntryNode.RemoveService(service);
        }
        if(m_nodeServices.ContainsKey(node)) m_nodeServices.RemoveKey(node);
        m_markGeometryChanged = true;
        OnNodeRemoved?.Invoke(node);
    }

    public void NotifyGeometryChanged()
    {
        m_markGeometryChanged = true;
        OnGeometryChanged?.Invoke();
    }

    public void Destroy()
    {
        // Walks backwards because RemoveNode takes entries out of Nodes during the loop.
        for (int i = Nodes.Count - 1; i >= 0; i--)
        {
            NavigationNode node = Nodes[i];
            RemoveNode(node);
        }
        if(MovementData != null)MovementData.Dispose();
        if(m_collision != null) World.SpatialContainer.Unregister(m_collision);
        Game.GameElementsContainer.DestroyGameElement(m_gameElement);
    }

    /// <summary>
    /// Returns false when n1 has no zone, even if n2 has no zone either.
    /// </summary>
    public static bool AreNodeOnTheSameZone(NavigationNode n1, NavigationNode n2)
    {
        return n1.Zone != null && n1.Zone == n2.Zone;
    }
}
