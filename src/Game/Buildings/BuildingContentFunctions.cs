/*
 * Refills a BuildingContent from the components on a building root and its children. Each list is
 * cleared first, so repeated calls replace entries instead of adding to them. It fills the
 * collision, area, node and terrain modifier lists, and leaves InflucenceComponents untouched.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;

namespace DORBEDEX.Unity
{
    public static class BuildingContentFunctions
    {
        public static void GetContent(GameObject buildingRoot, BuildingContent content)
        {
            content.CollisionComponents.Clear();
            buildingRoot.transform.GetComponentsInSelfAndChildren(content.CollisionComponents);

            content.AreaComponents.Clear();
            buildingRoot.transform.GetComponentsInSelfAndChildren(content.AreaComponents);

            content.NodeComponents.Clear();
            buildingRoot.transform.GetComponentsInSelfAndChildren(content.NodeComponents);

            content.TerrainModifierComponents.Clear();
            buildingRoot.transform.GetComponentsInSelfAndChildren(content.TerrainModifierComponents);
        }
    }
}
