using System;
using DORBEDEX.Unity.Geometry.Polygon;

// One walkable polygon at a height (a building's area or a tool's), merged with the areas it touches into a group
public class NavigationArea
{
    public Guid Guid { get; private set; }
    public Polygon Polygon { get; private set; }
    public float Height { get; private set; }

    public NavigationAreaGroup AreaGroup { get; set; }

    public NavigationArea(Guid guid, Polygon polygon, float height)
    {
        Guid = guid;
        Polygon = polygon;
        Height = height;
    }
}
