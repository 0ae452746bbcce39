using DORBEDEX.Unity.Geometry.Polygon;
using DORBEDEX.Unity.Geometry.Shape;
using Sirenix.OdinInspector;
using UnityEngine;

// Collision footprint of an obstacle, a building or a lift path: a polygon shape in local XZ, its layers and construction rules
public class CollisionComponent : SerializedMonoBehaviour
{
    [TitleGroup("Shape")]
    public PolygonShape Shape;

    [TitleGroup("Collision")]
    public LayerMask Layer;
    [TitleGroup("Collision")]
    public CollisionConstructionFlags ConstructionFlags;

    public void SetShape(PolygonShape a_shape)
    {
        Shape = a_shape;
    }

    // The shape in world XZ coordinates, a new polygon on each call (callers keep it registered)
    public Polygon GetTransformedPolygon()
    {
        return Shape.ToWorld(transform);
    }
}
