/*
 * Mirrors the geometry layer as a graph, driven by events from a NavigationGeometrySystem: area
 * groups become NavigationZone objects and path nodes become NavigationNode objects. Nodes outside
 * every zone are held as orphans and re-tested whenever a zone is created or reshaped. Service
 * registrations on nodes feed a type-keyed index used to find the nearest node offering a service.
 * Save data stores nodes and zone areas, and restore rebuilds zones before nodes so the nodes can
 * land in them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;
using DORBEDEX.Structures;
using Sirenix.OdinInspector;

[Serializable]
public class NavigationNode
{
	/// <summary>
	/// Shared by every NavigationNode and never reset, so FriendlyId counts up from 0 across all
	/// nodes built in the process, restored ones included.
	/// </summary>
	private static int s_nodeId;

	private int m_friendlyId;

	private Guid m_guid;

	private string m_label;

	private Vector2 m_position;

	private NavigationAreaGroup m_areaGroup;
	private NavigationZone m_zone;

	[ShowInInspector]
	private List<IVisitorNodeService> m_services;

	public int FriendlyId { get { return m_friendlyId; } }
	public Guid Guid { get { return m_guid; } }
	public string Name { get { return m_label; } }
	public Vector2 Position { get { return m_position; } }
	/// <summary>
	/// Derived from the zone, so it is null whenever the node is orphaned.
	/// </summary>
	public NavigationAreaGroup AreaGroup { get { return m_zone?.NavigationAreaGroup; } }
	public NavigationZone Zone { get { return m_zone; } set { SetZone(value); } }
	public List<IVisitorNodeService> Services { get { return m_services; } }
	[ShowInInspector]
	public bool Invalid { get; set; }

	public event Action<NavigationNode, IVisitorNodeService> OnServiceCreated;
	public event Action<NavigationNode, IVisitorNodeService> OnServiceRemoved;

	public NavigationNode (Guid guid, string label, Vector2 position)
	{
		m_friendlyId = s_nodeId++;
		m_guid = guid;
		m_label = label;
		m_position = position;
		m_services = new List<IVisitorNodeService> ();
	}
	
	private void SetZone(NavigationZone zone)
    {
		m_zone = zone;
	}

	/// <summary>
	/// The event lets NavigationSystem index this node under the service's concrete runtime type.
	/// </summary>
	public void RegisterService (IVisitorNodeService service)
	{
		m_services.Add (service);

		if(OnServiceCreated != null)
        {
			OnServiceCreated(this, service);
        }
	}
	
	public void RemoveService (IVisitorNodeService service)
	{
		m_services.Remove (service);

		if(OnServiceRemoved != null)
        {
			OnServiceRemoved(this, service);
        }
	}
	
	/// <summary>
	/// Lazily yields services whose runtime type is T or derives from or implements T. This differs
	/// from the NavigationSystem index, which matches the exact type only.
	/// </summary>
	public IEnumerable<T> FindServices<T> ()
	{
		foreach (var item in m_services)
			if (typeof(T).IsAssignableFrom (item.GetType ()))
				yield return (T)item;	
	}
}

[Serializable]
public class NavigationSystem
{
	/// <summary>
	/// Name given to nodes made for geometry path nodes; the delete handler compares against it.
	/// </summary>
	private const string PathNodeName = "NavigationPathNode";

	private List<NavigationNode> m_nodes;

	private Dictionary<NavigationAreaGroup, NavigationZone> m_navigationZones;

	/// <summary>
	/// Maps each geometry path node to the navigation node it created or reused; proximity reuse
	/// can make several path nodes share one navigation node.
	/// </summary>
	private Dictionary<NavigationPathNode, NavigationNode> m_pathNodes;
	/// <summary>
	/// Nodes in no zone, waiting for TestOrphanNodes to place them.
	/// </summary>
	private List<NavigationNode> m_orphanNodes;

	

	public List<NavigationNode> Nodes { get { return m_nodes; } }

	public Dictionary<NavigationAreaGroup, NavigationZone> Zones { get { return m_navigationZones; } }

	public NavigationSystem (NavigationGeometrySystem geometryService )
	{
		m_nodes = new List<NavigationNode> ();
		m_geometryService = geometryService;
		m_pathNodes = new Dictionary<NavigationPathNode, NavigationNode> ();
		m_navigationZones = new Dictionary<NavigationAreaGroup, NavigationZone> ();
		m_orphanNodes = new List<NavigationNode> ();

		geometryService.OnZoneCreated += NavigationGeometryService_OnZoneCreated;
		geometryService.OnZoneModified += NavigationGeometryService_OnZoneModified;
		geometryService.OnZoneDeleted += NavigationGeometryService_OnZoneDeleted;

		geometryService.OnPathNodeCreated += NavigationGeometryService_OnPathNodeCreated;
		geometryService.OnPathNodeDeleted += NavigationGeometryService_OnPathNodeDeleted;

		m_nodeServiceByType = new BucketDictionary<Type, NavigationNode>();
	}

	public void Update ()
	{
		foreach(var zone in Zones.Values)
        {
			zone.Update();
        }

	}

	internal void End()
	{
        foreach (var zone in Zones.Values)
        {
            zone.Destroy();
        }
    }

	/// <summary>
	/// Indexer assignment replaces any zone already stored for the group; the new zone then adopts
	/// nearby orphans.
	/// </summary>
	private void CreateZone (Guid guid, NavigationAreaGroup areaGroup)
	{
		var zone = new NavigationZone(guid, areaGroup);
		m_navigationZones[areaGroup] = zone;

		TestOrphanNodes (zone);
	}

	void NavigationGeometryService_OnZoneCreated (NavigationAreaGroup areaGroup)
	{
		CreateZone (Guid.NewGuid (), areaGroup);
	}

	/// <summary>
	/// Orphans are tested first, then each member failing the tolerant containment test goes back
	/// to the orphan list. It iterates a copy because RemoveNodeFromZone edits zone.Nodes.
	/// </summary>
	void NavigationGeometryService_OnZoneModified (NavigationAreaGroup areaGroup)
	{
		var zone = m_navigationZones[areaGroup];

		zone.NotifyGeometryChanged();

		TestOrphanNodes (zone);

		foreach (var node in zone.Nodes.ToArray())
		{
			if(Game.NavigationGeometryService.QueryZoneContainsPosition(areaGroup, node.Position) == false)
			{
				RemoveNodeFromZone (zone, node);
				m_orphanNodes.Add (node);
			}
		}
	}

	/// <summary>
	/// Members are moved to the orphan list rather than removed, so a later zone covering their
	/// positions picks them up again.
	/// </summary>
	void NavigationGeometryService_OnZoneDeleted (NavigationAreaGroup areaGroup)
	{
		var zone = m_navigationZones[areaGroup];

		foreach(var node in zone.Nodes) {
			node.Zone = null;
		}
		m_orphanNodes.AddRange (zone.Nodes);

		zone.Destroy();

		m_navigationZones.Remove (areaGroup);
	}

	/// <summary>
	/// CreateNavigationNode may return an existing node within 2 units that is already zoned, so
	/// the path node's group applies only when the node has none. That lookup needs the group's
	/// zone to exist already.
	/// </summary>
	void NavigationGeometryService_OnPathNodeCreated (NavigationPathNode pathNode)
	{
		var newNode = CreateNavigationNode (PathNodeName, pathNode.Position);

		if(newNode.AreaGroup == null && pathNode.ConnectedAreaGroup != null)
		{
			AddNodeToZone(m_navigationZones[pathNode.ConnectedAreaGroup], newNode);
		}

		m_pathNodes[pathNode] = newNode;
	}

	void NavigationGeometryService_OnPathNodeDeleted (NavigationPathNode pathNode)
	{
		// Not a node the path node reused (a building's, a lift station's)
		if (m_pathNodes[pathNode].Name == PathNodeName)
		{
			RemoveNavigationNode (m_pathNodes[pathNode]);
		}
		m_pathNodes.Remove (pathNode);
	}

	private NavigationGeometrySystem m_geometryService;

	public NavigationNode CreateNavigationNode (string name, Vector2 position)
	{
		return CreateNavigationNode (name, Guid.NewGuid (), position);
	}
	
	/// <summary>
	/// Reuses a node with the same guid, else any node within 2 units whatever its name; a request
	/// at (1.5, 0) returns a node at (0, 0). Only a fresh node is placed in a zone or orphaned,
	/// then subscribed to service events.
	/// </summary>
	public NavigationNode CreateNavigationNode (string name, Guid guid, Vector2 position)
	{
		var existing = m_nodes.FirstOrDefault (n => n.Guid == guid);
		if(existing != null)
        {
            return existing;
        }

		const float REUSE_DISTANCE = 2;

		existing = m_nodes.FirstOrDefault(n => Vector2.Distance(n.Position, position) < REUSE_DISTANCE);
		if (existing != null)
		{
			return existing;
		}

		var node = new NavigationNode (guid, name, position);
		m_nodes.Add (node);
		AddNodeToAnyZone (node);
        node.OnServiceCreated += NavigationNode_OnServiceCreated;
        node.OnServiceRemoved += NavigationNode_OnServiceRemoved;
        
		return node;
	}

	/// <summary>
	/// Services go through RemoveService while the handlers are still attached, so each removal
	/// also clears the node from the type index. Unsubscribing first would leave stale entries.
	/// </summary>
	public void RemoveNavigationNode (NavigationNode node)
	{
		node.Invalid = true;

		if(node.Zone != null)
        {
			RemoveNodeFromZone(node.Zone, node);
		}

		if (m_orphanNodes.Contains (node))
		{
			m_orphanNodes.Remove (node);
		}

		m_nodes.Remove (node);

		foreach(var service in node.Services.ToArray())
        {
			node.RemoveService(service);
        }

        node.OnServiceCreated -= NavigationNode_OnServiceCreated;
        node.OnServiceRemoved -= NavigationNode_OnServiceRemoved;

    }

	public NavigationNode GetNode (NavigationPathNode pathNode)
	{
		if (m_pathNodes.ContainsKey (pathNode))
			return m_pathNodes[pathNode];
		return null;
	}
	
	public NavigationNode GetNode (Guid guid)
	{
		return m_nodes.FirstOrDefault (n => n.Guid == guid);
	}

	/// <summary>
	/// A zone adopts an orphan that passes the 1-unit containment test or lies less than 5 units
	/// from its outline; at 3.2 units the node is snapped in with a log line. It iterates a copy
	/// because adoption edits the orphan list.
	/// </summary>
	private void TestOrphanNodes (NavigationZone zone)
	{
		foreach (var node in m_orphanNodes.ToArray ())
		{
			if (Game.NavigationGeometryService.QueryZoneContainsPosition(zone.NavigationAreaGroup, node.Position) == true)
			{
				AddNodeToZone (zone, node);
				m_orphanNodes.Remove (node);
			}
			else
			{
				const int MERGE_DISTANCE = 5;
				var dist = PolygonHelper.DistanceToPolygon(zone.Polygon, node.Position);

				if (dist < MERGE_DISTANCE)
				{
					Debug.Log("Snapping node to nearby zone, at distance " + dist);
					AddNodeToZone(zone, node);
					m_orphanNodes.Remove(node);
				}
			}
		}
	}

	/// <summary>
	/// Uses the first group from QueryPosition; with none, the node becomes an orphan.
	/// </summary>
	void AddNodeToAnyZone (NavigationNode node)
	{
		var area = m_geometryService.QueryPosition(node.Position);
		
		if (area != null)
		{
			AddNodeToZone(m_navigationZones[area], node);
		}
		else
        {
			m_orphanNodes.Add(node);
        }
    }
	
	void AddNodeToZone (NavigationZone zone, NavigationNode node)
	{
		node.Zone = zone;
		zone.AddNode (node);

		if(m_orphanNodes.Contains(node))
        {
			m_orphanNodes.Remove(node);
        }
	}

	void RemoveNodeFromZone (NavigationZone zone, NavigationNode node)
	{
		node.Zone = null;
		zone.RemoveNode(node);
		if(m_orphanNodes.Contains(node))
        {
			m_orphanNodes.Remove(node);
        }
	}

	/// <summary>
	/// Buckets of nodes keyed by concrete service type, kept current by the node service events.
	/// </summary>
	BucketDictionary<Type, NavigationNode> m_nodeServiceByType; 

	/// <summary>
	/// Keys are exact runtime types, so asking for an interface or base type finds only services
	/// registered under exactly that type.
	/// </summary>
	public bool GetNodesByService<T>(out IEnumerable<NavigationNode> nodes)
		where T : IVisitorNodeService
	{
		var type = typeof(T);
		
		nodes = m_nodeServiceByType[type];

		return m_nodeServiceByType.ContainsKey(type);
	}
    
	private void NavigationNode_OnServiceCreated(NavigationNode node, IVisitorNodeService service)
    {
		m_nodeServiceByType.Add(service.GetType(), node);
    }
    
	private void NavigationNode_OnServiceRemoved(NavigationNode node, IVisitorNodeService service)
    {
		m_nodeServiceByType.Remove(service.GetType(), node);
    }

	/// <summary>
	/// Linear scan by straight-line distance. Returns false with null when the bucket is empty;
	/// otherwise returns true with the nearest node, keeping the first one on ties.
	/// </summary>
	public bool GetClosestService<T> (NavigationNode currentNode, out NavigationNode serviceNode)
		where T : IVisitorNodeService
	{
		serviceNode = null;
		var type = typeof (T);
		var nodes = m_nodeServiceByType[type];
		
		if (nodes.Count() == 0)
			return false;
		var minDist = float.PositiveInfinity;
		foreach (var node in nodes)
		{
			var distToNode = Vector2.Distance(currentNode.Position, node.Position);
			if(distToNode < minDist)
			{
				minDist = distToNode;
				serviceNode = node;
			}
		}
		return true;
	}

	/// <summary>
	/// Same search, measured from a free position instead of a node.
	/// </summary>
	public bool GetClosestService<T>(Vector2 currentPosition, out NavigationNode serviceNode)
		where T : IVisitorNodeService
	{
		serviceNode = null;
		var type = typeof(T);
		var nodes = m_nodeServiceByType[type];

		if (nodes.Count() == 0)
			return false;
		var minDist = float.PositiveInfinity;
		foreach (var node in nodes)
		{
            var distToNode = Vector2.Distance(currentPosition, node.Position);
            if (distToNode < minDist)
            {
                minDist = distToNode;
				serviceNode = node;
			}
		}
		return true;
	}


	/// <summary>
	/// Writes each node's guid, name and position, and each zone's guid with its areas' guid,
	/// polygon and height. Zone membership and orphan state are not written and come back from
	/// positions on restore; services are not written.
	/// </summary>
	public SaveDataBlock GetSaveData ()
	{
		var dataReference = new NavigationGraphData.V1 ();

		dataReference.Nodes = new NavigationGraphData.V1.NavigationNodeData[m_nodes.Count];

		for (var n = 0; n < m_nodes.Count; n++)
		{
			dataReference.Nodes[n] = new NavigationGraphData.V1.NavigationNodeData ()
			{
				Guid = m_nodes[n].Guid,
				Name = m_nodes[n].Name,
				Position = m_nodes[n].Position
			};
		}

		//Zones

		dataReference.Zones = new NavigationGraphData.V1.NavigationZoneData[m_navigationZones.Count];

		var zoneDataList = new List<NavigationGraphData.V1.NavigationZoneData>();

		foreach (var zone in m_navigationZones.Values)
		{

			var zoneData = new NavigationGraphData.V1.NavigationZoneData();
			zoneData.Guid = zone.Guid;

			zoneData.Areas = zone.NavigationAreaGroup.Areas.Select(a =>
			{
				return new NavigationGraphData.V1.NavigationAreaData()
				{
					Guid = a.Guid,
					Polygon = a.Polygon,
					Height = a.Height
				};
			
			}).ToArray();

			zoneDataList.Add(zoneData);
		}

		dataReference.Zones = zoneDataList.ToArray();
        
        return dataReference.AsDataBlock();
	}

	/// <summary>
	/// Zones are rebuilt before nodes so AddNodeToAnyZone can place each restored node. Nodes keep
	/// their saved guid, but the 2-unit reuse in CreateNavigationNode can still fold close ones
	/// together.
	/// </summary>
	public void RestoreState (SaveDataBlock saveData)
	{
		var data = saveData.As<NavigationGraphData.V1> ();
		
		foreach (var zone in data.Zones)
		{
			var group = m_geometryService.RestoreAreaGroup(zone);
			
			CreateZone (zone.Guid, group);
		}

		foreach (var node in data.Nodes)
			CreateNavigationNode (node.Name, node.Guid, node.Position);
	}
}
