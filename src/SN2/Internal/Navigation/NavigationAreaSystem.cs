/*
 * Keeps navigation areas sorted into groups of overlapping areas, and each group holds the union
 * polygon of its members. A new area goes through AddArea, which gives it a group of its own, adds
 * it to one group, or merges every group it touches into one. Removing an area shrinks its group,
 * deletes the group when empty, or dissolves it and re-adds the rest when they no longer form one
 * shape. The events report each group change, and each area's AreaGroup points back at the group
 * that lists it.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using System;
using System.Collections.Generic;
using System.Linq;

public class NavigationAreaSystem
{
    public List<NavigationArea> Areas;
    public List<NavigationAreaGroup> AreaGroups;
    /// <summary>
    /// Scratch list that AddArea reuses to collect intersecting groups; it is cleared at the start
    /// of each call.
    /// </summary>
    private List<NavigationAreaGroup> m_intersectionBuffer;

    public event Action<NavigationAreaGroup> OnAreaCreated;

    public event Action<NavigationAreaGroup> OnAreaModified;

    public event Action<NavigationAreaGroup> OnAreaDeleted;

    public NavigationAreaSystem()
    {
        Areas = new List<NavigationArea>();
        AreaGroups = new List<NavigationAreaGroup>();
        m_intersectionBuffer = new List<NavigationAreaGroup>();
    }

    public NavigationArea CreateArea(Polygon polygon, float height)
    {
        return CreateArea(Guid.NewGuid(), polygon, height);
    }

    public NavigationArea CreateArea(Guid guid, Polygon polygon, float height)
    {
        var area = new NavigationArea(guid, polygon, height);
        // Grouping runs before the area joins Areas, so group events fire while the new area is
        // not yet in that list.
        AddArea(area);
        Areas.Add(area);
        return area;
    }

    public void RemoveArea(NavigationArea area)
    {
        var areaGroup = area.AreaGroup;
        // RemoveAreaFromGroup returns early on a null group, so an area with no group is only
        // dropped from Areas.
        RemoveAreaFromGroup(areaGroup, area);
        Areas.Remove(area);
    }

    /// <summary>
    /// Add a new area to the system.
    /// If this area intersects with any group, it will be merged.
    /// </summary>
    private void AddArea(NavigationArea area)
    {
        m_intersectionBuffer.Clear();
        
        foreach (var group in AreaGroups)
            if (PolygonHelper.Intersects(area.Polygon, group.Polygon))
                m_intersectionBuffer.Add(group);

        // An area that touches no group gets a group of its own; an area that touches exactly one
        // group extends that group.
        if (m_intersectionBuffer.Count == 0)
        {
            CreateArea(area);
        }
        else if (m_intersectionBuffer.Count == 1)
        {
            var group = m_intersectionBuffer[0];
            AddAreaToGroup(group, area);
        }
        else
        {
            // Example: if the area touches G1 (areas a, b) and G2 (area c), the members become
            // [area, a, b, c], G1 and G2 are deleted, and one new group holds all four.
            var groupMembers = new List<NavigationArea>();
            groupMembers.Add(area);
            
            foreach (var group in m_intersectionBuffer)
                groupMembers.AddRange(group.Areas);

            foreach (var group in m_intersectionBuffer)
                RemoveGroup(group);

            CreateGroup(groupMembers);
        }
    }

    private NavigationAreaGroup CreateArea(NavigationArea area)
    {
        var group = CreateGroup(new[] { area });
        return group;
    }

    private NavigationAreaGroup CreateGroup(IEnumerable<NavigationArea> areas)
    {
        var group = new NavigationAreaGroup();

        foreach (var area in areas)
        {
            group.Areas.Add(area);
            area.AreaGroup = group;
        }

        var polys = group.Areas.Select(area => area.Polygon);
        group.Polygon = PolygonHelper.Union(polys);

        AreaGroups.Add(group);
        OnAreaCreated?.Invoke(group);
        return group;
    }

    /// <summary>
    /// Rebuilds one group from saved area data as given, with no intersection test or merging, and
    /// it raises no event, unlike CreateGroup.
    /// </summary>
    public NavigationAreaGroup RestoreAreaGroup(NavigationGraphData.V1.NavigationAreaData[] areas)
    {
        var group = new NavigationAreaGroup();
        group.Areas = new List<NavigationArea>();

        foreach (var areaData in areas)
        {
            var area = new NavigationArea(areaData.Guid, areaData.Polygon, areaData.Height);
            Areas.Add(area);

            group.Areas.Add(area);
            area.AreaGroup = group;
        }

        var polys = group.Areas.Select(area => area.Polygon);
        group.Polygon = PolygonHelper.Union(polys);

        AreaGroups.Add(group);
        return group;
    }

    private void AddAreaToGroup(NavigationAreaGroup areaGroup, NavigationArea area)
    {
        areaGroup.Areas.Add(area);
        area.AreaGroup = areaGroup;

        var polys = areaGroup.Areas.Select(a => a.Polygon);
        areaGroup.Polygon = PolygonHelper.Union(polys);

        OnAreaModified?.Invoke(areaGroup);
    }

    private void RemoveAreaFromGroup(NavigationAreaGroup areaGroup, NavigationArea area)
    {
        if (areaGroup == null)
            return;

        if (areaGroup.Areas == null)
            return;

        // Areas not listed in the group are ignored, which also covers removing the same area
        // twice.
        if (!areaGroup.Areas.Contains(area))
            return;

        areaGroup.Areas.Remove(area);
        area.AreaGroup = null;

        if (areaGroup.Areas.Count == 0)
        {
            RemoveGroup(areaGroup);
        }
        else
        {
            var polys = areaGroup.Areas.Select(a => a.Polygon);
            // If the remaining polygons still form one connected shape, the group keeps its
            // identity and only its polygon is rebuilt. Otherwise it is deleted and AddArea
            // regroups each remaining area by intersection.
            if (PolygonHelper.IsContinuous(polys))
            {
                areaGroup.Polygon = PolygonHelper.Union(polys);
                OnAreaModified?.Invoke(areaGroup);
            }
            else
            {
                // The member list is copied before the group is removed, so the re-add loop works
                // from a fixed snapshot.
                var areaArr = areaGroup.Areas.ToArray();
                RemoveGroup(areaGroup);
                foreach (var area2 in areaArr)
                    AddArea(area2);
            }
        }
    }

    private void RemoveGroup(NavigationAreaGroup areaGroup)
    {
        // Clears the back-references but leaves the group's Areas list filled, so OnAreaDeleted
        // handlers can still see what the group held.
        foreach (var area in areaGroup.Areas)
        {
            area.AreaGroup = null;
        }

        areaGroup.Polygon = null;
        AreaGroups.Remove(areaGroup);

        OnAreaDeleted?.Invoke(areaGroup);
    }
}
