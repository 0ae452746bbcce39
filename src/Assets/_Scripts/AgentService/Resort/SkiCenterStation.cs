/*
 * Outline shape for the ski center: a half-ellipse of 24 points, with Depth along x and Width
 * along y.
 */
using DORBEDEX;
using DORBEDEX.Unity.Geometry.Shape;
using UnityEngine;

public class SkiCenterShape : IShape
{
    public float Width = 20;
    public float Depth = 12;

    private const int PointCount = 24;

    public int GetPointCount()
    {
        return PointCount;
    }

    /// <summary>
    /// The caller must pass an array of at least GetPointCount() = 24 entries, which is filled in
    /// place.
    /// </summary>
    public void GetPoints(Vector2[] points)
    {
        for (int i = 0; i < PointCount; i++)
        {
            // Index 0..23 is mapped onto angles from -π/2 to π/2. With the defaults, the first
            // point is (0, -20), the last is (0, 20), and the middle points bulge out towards x =
            // Depth = 12.
            float angle = Unit.Map(0, PointCount - 1, -Mathf.PI / 2, Mathf.PI / 2, i);

            points[i] = new Vector2(Mathf.Cos(angle) * Depth, Mathf.Sin(angle) * Width);
        }
    }
}
