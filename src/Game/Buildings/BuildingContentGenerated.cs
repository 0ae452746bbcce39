/*
 * Keeps the runtime objects a building created or looked up in world systems, so they can be
 * removed later. These are navigation nodes keyed by their scene component, navigation areas,
 * registered collision polygons, permanent terrain modifiers, and influence sources grouped by
 * need.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
public class BuildingContentGenerated
{
    public Dictionary<NavigationNodeComponent, NavigationNode> m_navigationNodes = new Dictionary<NavigationNodeComponent, NavigationNode>();
    public List<NavigationArea> m_navigationAreas = new List<NavigationArea>();
    public List<SpatialContainerPolygon> m_spatialContainerCollisions = new List<SpatialContainerPolygon>();
    public List<ITerrainModifier> m_terrainModifiers = new List<ITerrainModifier>();
    public Dictionary<EVisitorNeed, List<InfluenceSource>> m_influenceSources = new Dictionary<EVisitorNeed, List<InfluenceSource>>();
}
