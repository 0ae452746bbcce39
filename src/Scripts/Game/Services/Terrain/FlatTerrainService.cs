/*
 * Answers terrain queries for an endless flat plane at height zero. Every horizontal position
 * counts as inside, each sample reports an upward normal and zero slope, and point projections put
 * the point on that plane.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using System.Collections.Generic;
using UnityEngine;

public class FlatTerrainService : ITerrainService
{
    public Bounds2D Bounds => new (Vector2.negativeInfinity, Vector2.positiveInfinity);

    public bool Contains(Vector2 position)
    {
        return true;
    }

    public TerrainDataGeometryPoint GetGeometryAt(Vector2 position)
    {
        return new ()
        {
            Position = position.FromHorizontal(),
            Normal = Vector3.up,
            SlopeAngle = 0.0f
        };
    }

    /// <summary>
    /// Leaves the list as it is, so points keep the heights they came in with.
    /// </summary>
    public void Project(List<Vector3> positions)
    {
    }

    public Vector3 Project(Vector2 position)
    {
        return position.FromHorizontal();
    }

    public Vector3 Project(Vector3 position)
    {
        return position.ReplaceHeight(0.0f);
    }

    public Vector3 RaycastObstacles(Vector2 position)
    {
        return position.FromHorizontal();
    }
}
