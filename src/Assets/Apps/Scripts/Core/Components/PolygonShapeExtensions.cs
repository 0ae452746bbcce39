using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;
using DORBEDEX.Unity.Geometry.Shape;
using UnityEngine;

public static class PolygonShapeExtensions
{
    // The shape, in local XZ of the transform, in world XZ coordinates: a new polygon on each call
    public static Polygon ToWorld(this PolygonShape a_shape, Transform a_transform)
    {
        if (a_shape == null || a_shape.Polygon == null)
        {
            return new Polygon();
        }
        Vector2[] _local = a_shape.Polygon.Points;
        Vector2[] _points = new Vector2[_local.Length];
        for (int i = 0; i < _local.Length; i++)
        {
            _points[i] = a_transform.TransformPoint(_local[i].FromHorizontal()).ToHorizontal();
        }
        return new Polygon(_points);
    }
}
