/*
 * Holds the components found under one building's scene hierarchy, in one list per kind. The kinds
 * are navigation areas, navigation nodes, collision shapes, terrain modifiers and influence
 * components. Callers clear and refill these lists rather than replacing them.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;


namespace DORBEDEX.Unity
{
    public class BuildingContent
    {
        public List<NavigationAreaComponent> AreaComponents = new List<NavigationAreaComponent>();
        public List<NavigationNodeComponent> NodeComponents = new List<NavigationNodeComponent>();
        public List<CollisionComponent> CollisionComponents = new List<CollisionComponent>();
        public List<ITerrainModifierComponent> TerrainModifierComponents = new List<ITerrainModifierComponent>();
        public List<InfluenceComponent> InflucenceComponents = new List<InfluenceComponent>();
    }
}
