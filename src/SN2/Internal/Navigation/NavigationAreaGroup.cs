using System.Collections.Generic;
using DORBEDEX.Unity.Geometry.Polygon;

// A zone: the areas that touch each other and the union of their polygons (null once the group is deleted)
public class NavigationAreaGroup
{
    public List<NavigationArea> Areas { get; set; }
    public Polygon Polygon { get; set; }

    public NavigationAreaGroup()
    {
        Areas = new List<NavigationArea>();
    }
}
