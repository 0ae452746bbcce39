/*
 * Describes a terrain modifier over a polygon, with a height and an AbsoluteHeight flag. Its
 * Bounds are recomputed on every read as the polygon's bounds widened by FadeDistance.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using UnityEngine;

[System.Serializable]
public class TerrainModificationPolygon : ITerrainModifier
{
    public DORBEDEX.Unity.Geometry.Polygon.Polygon Polygon;
    public float Height;
    public bool AbsoluteHeight;
    public float FadeDistance = 18;

    public Bounds2D Bounds
    {
        get
        {
            return GetExtendedBounds();
        }
    }

    private Bounds2D GetExtendedBounds()
    {
        var bounds = Polygon.Bounds;
        bounds.Extends(FadeDistance);
        return bounds;
    }
}
