/*
 * Terrain contracts: modifiers with 2D bounds, overlays rendered with a material plus a per-draw
 * property block and opacity, a terrain service answering containment, geometry samples and
 * projection of points, a spatial container of polygons queried by point, circle or polygon under
 * a layer mask, and simulation systems stepped by elapsed time.
 */
using System.Collections.Generic;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;

public interface ITerrainModifier
{
    Bounds2D Bounds { get; }
}

public interface ITerrainModifierComponent
{
    ITerrainModifier Modifier { get; }
}

public interface ITerrainOverlay
{
    Material Material { get; }

    void OnBeforeRender(MaterialPropertyBlock propertyBlock, float opacity);
}

public interface ITerrainService
{
    Bounds2D Bounds { get; }

    bool Contains(Vector2 position);
    TerrainDataGeometryPoint GetGeometryAt(Vector2 position);
    /// <summary>
    /// This overload returns void, so any projected result has to be written back into the given
    /// list.
    /// </summary>
    void Project(List<Vector3> positions);
    Vector3 Project(Vector2 position);
    Vector3 Project(Vector3 position);
    Vector3 RaycastObstacles(Vector2 position);
}

public struct TerrainDataGeometryPoint
{
    public Vector3 Position;
    public Vector3 Normal;
    public float SlopeAngle;
}

public enum TerrainIndication
{
    Valley,
    Easy,
    Medium,
    Hard,
    VeryHard,
    Cliff,
    Flat,
}

public interface ISpatialPolygonContainer
{
    SpatialContainerPolygon Register(Polygon polygon, int layer, GameObject gameObject);
    void Unregister(SpatialContainerPolygon polygon);
    List<SpatialContainerPolygon> QueryPoint(Vector2 position, int layerMask);
    List<SpatialContainerPolygon> QueryCircle(Vector2 position, float radius, int layerMask);
    List<SpatialContainerPolygon> QueryPolygon(Polygon polygon, int layerMask);
    bool QueryPointIntersects(Vector2 position, int layerMask);
    bool QueryCircleIntersects(Vector2 position, float radius, int layerMask);
    bool QueryPolygoneIntersects(Polygon polygon, int layerMask);
}

public interface ISimulationSystem : IGameElementAspect
{
    void Update(float deltaTime);
}
