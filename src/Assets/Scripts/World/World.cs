/// <summary>
/// Global static access points to the terrain, an unmodified terrain service, terrain modification,
/// the spatial container and instancing resources.
/// </summary>
public static class World
{
    public static TerrainSystem TerrainSystem;
    public static ITerrainService Terrain;
    public static ITerrainService UnmodifiedTerrain;
    public static TerrainModificationService TerrainModificationService;
    public static NativeSpatialContainer SpatialContainer;
    public static Snowtopia.Graphics.Instancing.InstancingRenderer.Resources InstancingResources;
}
