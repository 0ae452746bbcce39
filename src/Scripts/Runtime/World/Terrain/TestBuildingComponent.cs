/*
 * Each frame, pushes the flattening of every TerrainFlatComponent on this object or its children
 * as a temporary terrain modifier, and rebuilds its navigation areas. Last frame's areas are
 * removed, new ones are created from each NavigationAreaComponent's polygon at the object's
 * height, and the border changes are committed.
 */
using System.Collections.Generic;
using DORBEDEX;
using DORBEDEX.Unity;
using UnityEngine;
using SpiritLand.BuildingSystem;

public class TestBuildingComponent : MonoBehaviour
{
    List<TerrainModificationZone> m_flatZones;
    List<NavigationArea>          m_navAreas;

    void Start()
    {
        m_flatZones = new();
        m_navAreas  = new();
    }

    void Update()
    {
        foreach (var navArea in m_navAreas)
        {
            Game.NavigationGeometryService.RemoveArea(navArea);
        }
        m_navAreas.Clear();

        var flatZoneComponents = transform.GetComponentsInSelfAndChildren<TerrainFlatComponent>();
        foreach (var flatZoneComponent in flatZoneComponents)
        {
            // Temporary modifiers last for one terrain update, so they are pushed every frame.
            World.TerrainSystem.PushTemporaryModifier(flatZoneComponent.Modifier);
        }

        var navAreaComponents = transform.GetComponentsInSelfAndChildren<NavigationAreaComponent>();
        foreach (var areaComponent in navAreaComponents)
        {
            var area = Game.NavigationGeometryService.CreateArea(areaComponent.Polygon, transform.position.y);
            m_navAreas.Add(area);
        }

        Game.NavigationGeometryService.CommitBorderChanges();
    }
}
