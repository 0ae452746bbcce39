using DORBEDEX.Unity;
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
        if (Shape == null || Shape.Polygon == null)
        {
            return new Polygon();
        }
        Vector2[] _local = Shape.Polygon.Points;
        Vector2[] _points = new Vector2[_local.Length];
        for (int i = 0; i < _local.Length; i++)
        {
            _points[i] = transform.TransformPoint(_local[i].FromHorizontal()).ToHorizontal();
        }
        return new Polygon(_points);
    }
}
