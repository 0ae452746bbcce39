/*
 * Terrain service over a Unity TerrainData placed at a world origin. Horizontal world positions (x
 * and z as a Vector2) become terrain-local ones by subtracting the origin, then are divided by the
 * terrain size to get the normalized coordinates the height and normal lookups take. The Project
 * variants fill in terrain height, and GetGeometryAt adds the normal and slope. RaycastObstacles
 * instead asks physics for the top of terrain or obstacle colliders.
 */
using DORBEDEX.Unity.Geometry;
using System.Collections.Generic;
using UnityEngine;

public class TerrainDataService : ITerrainService {
    Vector3 m_terrainOrigin;
    TerrainData m_terrainData;

    public TerrainDataService(TerrainData data, Vector3 origin) {
        m_terrainData = data;
        m_terrainOrigin = origin;
    }

    public Bounds2D Bounds {
        get {
            // Spans from the origin to the origin plus the terrain's horizontal size.
            return new Bounds2D(DORBEDEX.Unity.VectorHelper.ToHorizontal(m_terrainOrigin), DORBEDEX.Unity.VectorHelper.ToHorizontal(m_terrainOrigin) + DORBEDEX.Unity.VectorHelper.ToHorizontal(m_terrainData.size));
        }
    }

    public bool Contains(Vector2 position) {
        Vector2 vector = LocalPosition(position);

        // Y is set to the bounds' center height, so only the horizontal position decides
        // containment.
        return m_terrainData.bounds.Contains(DORBEDEX.Unity.VectorHelper.FromHorizontal(vector, m_terrainData.bounds.center.y));
    }

    public TerrainDataGeometryPoint GetGeometryAt(Vector2 position) {
        // Clamps to ±extents of TerrainData.bounds before the origin is subtracted.
        position = DORBEDEX.Unity.VectorHelper.Clamp(position, -DORBEDEX.Unity.VectorHelper.ToHorizontal(m_terrainData.bounds.extents), DORBEDEX.Unity.VectorHelper.ToHorizontal(m_terrainData.bounds.extents));

        Vector2 localPosition = LocalPosition(position);

        // Example: with origin (100, 0, 200) and size 500 by 1000, position (350, 700) becomes
        // local (250, 500) and is sampled at (0.5, 0.5).
        float y = m_terrainData.GetInterpolatedHeight(localPosition.x / m_terrainData.size.x, localPosition.y / m_terrainData.size.z);
        Vector3 normal = m_terrainData.GetInterpolatedNormal(localPosition.x / m_terrainData.size.x, localPosition.y / m_terrainData.size.z);
        // Angle in degrees between straight up and the surface normal; 0 means flat ground.
        float slopeAngle = Vector3.Angle(Vector3.up, normal);

        return new TerrainDataGeometryPoint {
            Position = DORBEDEX.Unity.VectorHelper.FromHorizontal(position, y),
            Normal = normal,
            SlopeAngle = slopeAngle,
        };
    }

    public void Project(List<Vector3> positions) {
        for (int i = 0; i < positions.Count; i++) {
            Vector2 localPosition = LocalPosition(DORBEDEX.Unity.VectorHelper.ToHorizontal(positions[i]));
            float y = m_terrainData.GetInterpolatedHeight(localPosition.x / m_terrainData.size.x, localPosition.y / m_terrainData.size.z);
            // Only the height of each stored point changes; x and z are kept.
            positions[i] = DORBEDEX.Unity.VectorHelper.ReplaceHeight(positions[i], y);
        }
    }

    public Vector3 Project(Vector2 position) {
        Vector2 localPosition = LocalPosition(position);
        float y = m_terrainData.GetInterpolatedHeight(localPosition.x / m_terrainData.size.x, localPosition.y / m_terrainData.size.z);
        return DORBEDEX.Unity.VectorHelper.FromHorizontal(position, y);
    }

    public Vector3 Project(Vector3 position) {
        return Project(DORBEDEX.Unity.VectorHelper.ToHorizontal(position));
    }

    public Vector3 RaycastObstacles(Vector2 position) {
        // Combines the Terrain and TerrainObstacle layer values into one mask, so the ray stops at
        // whichever surface it meets first.
        int mask = (int)Game.Data.Layers.Terrain | (int)Game.Data.Layers.TerrainObstacle;
        // Starts 1000 units above the point and casts straight down with no length limit.
        Ray ray = new Ray(DORBEDEX.Unity.VectorHelper.FromHorizontal(position) + Vector3.up * 1000.0f, Vector3.down);

        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, float.MaxValue, mask)) {
            return hit.point;
        }

        // When nothing is hit, the point from FromHorizontal is returned with no height taken from
        // the terrain.
        return DORBEDEX.Unity.VectorHelper.FromHorizontal(position);
    }

    private Vector2 LocalPosition(Vector2 position) {
        return position - DORBEDEX.Unity.VectorHelper.ToHorizontal(m_terrainOrigin);
    }
}
