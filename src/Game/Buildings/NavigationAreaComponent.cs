using DORBEDEX.Unity;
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
    public Polygon Polygon
    {
        get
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
}
