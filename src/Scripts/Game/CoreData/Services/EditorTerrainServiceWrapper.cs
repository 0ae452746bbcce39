/*
 * Forwards every ITerrainService call to the service that ActiveService picks on each call: either
 * the wrapped base service or a FlatTerrainService built in the constructor. IsInPrefabMode is
 * fixed at false, so as written every call reaches the base service.
 */
using System.Collections.Generic;
using DORBEDEX.Unity.Geometry;
using UnityEngine;

public class EditorTerrainServiceWrapper : ITerrainService
{
    private ITerrainService m_terrainService;
    private ITerrainService m_flatTerrainService;

    public Bounds2D Bounds => ActiveService.Bounds;

    private bool IsInPrefabMode => false;
    
    private ITerrainService ActiveService => IsInPrefabMode ? m_flatTerrainService : m_terrainService;
    
    public EditorTerrainServiceWrapper(ITerrainService baseService)
    {
        m_terrainService = baseService;
        m_flatTerrainService = new FlatTerrainService();
    }
    
    public bool Contains(Vector2 position)
    {
        return ActiveService.Contains(position);
    }

    public TerrainDataGeometryPoint GetGeometryAt(Vector2 position)
    {
        return ActiveService.GetGeometryAt(position);
    }

    public void Project(List<Vector3> positions)
    {
        ActiveService.Project(positions);
    }

    public Vector3 Project(Vector2 position)
    {
        return ActiveService.Project(position);
    }

    public Vector3 Project(Vector3 position)
    {
        return ActiveService.Project(position);
    }

    public Vector3 RaycastObstacles(Vector2 position)
    {
        return ActiveService.RaycastObstacles(position);
    }
}
