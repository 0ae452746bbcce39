using DORBEDEX.Unity.Geometry.Polygon;
using DORBEDEX.Unity.Geometry.Shape;
using Sirenix.OdinInspector;
using UnityEngine;

// Walkable area of a building prefab: a polygon shape in local XZ, made a navigation area at the component's height
public class NavigationAreaComponent : SerializedMonoBehaviour
{
    [TitleGroup("Shape")]
    public PolygonShape Shape;

    // The shape in world XZ coordinates, a new polygon on each call (navigation areas keep it)
    public Polygon Polygon => Shape.ToWorld(transform);
}
