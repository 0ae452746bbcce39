/*
 * Drives a Unity Terrain's material and converts between world positions, terrain-local positions
 * and heightmap grid coordinates. Each frame, Update either reapplies the default Material or
 * builds a fresh property block. It lets the active overlay fill that block via OnBeforeRender,
 * then applies the overlay's material and block to the terrain. The coordinate methods scale the
 * 0..resolution-1 grid range onto the terrain size and offset by the terrain's horizontal
 * position.
 */
using Sirenix.OdinInspector;
using UnityEngine;

using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using VectorHelper = DORBEDEX.Unity.VectorHelper;

public class HeightmapTerrainComponent : MonoBehaviour
{
    public Terrain Terrain;

    [TitleGroup("Rendering")]
    public Material Material;

    [TitleGroup("Overlays")]
    public ITerrainOverlay Overlay
    {
        get
        {
            return m_currentOverlay;
        }
    }
    private ITerrainOverlay m_currentOverlay;
    /// <summary>
    /// This opacity is passed to the overlay each frame. SetOverlay sets it to 1, or 0 when
    /// clearing; being public, it can be changed afterwards.
    /// </summary>
    public float m_currentOverlayOpacity;


    public void InitialiseRuntime(TerrainData runtimeTerrainData)
    {
        Terrain.terrainData = runtimeTerrainData;
    }

    public void InitialiseEditor()
    {

    }

    public void Update()
    {
        // Without an overlay, the default Material is reapplied every frame, so SetOverlay(null)
        // takes effect on the next Update.
        if (m_currentOverlay == null)
        {
            Terrain.materialType = Terrain.MaterialType.Custom;
            Terrain.materialTemplate = Material;
            return;
        }

        // A new block is made each frame, so nothing set for a previous overlay carries over.
        var propertyBlock = new MaterialPropertyBlock();
        m_currentOverlay.OnBeforeRender(propertyBlock, m_currentOverlayOpacity);

        Terrain.materialType = Terrain.MaterialType.Custom;
        Terrain.materialTemplate = m_currentOverlay.Material;
        Terrain.SetSplatMaterialPropertyBlock(propertyBlock);
    }

    public void SetOverlay(ITerrainOverlay overlay)
    {
        m_currentOverlay = overlay;
        m_currentOverlayOpacity = overlay == null ? 0 : 1;
    }

    public Vector2 WorldPositionAtCoordinates(int x, int y)
    {
        TerrainData data = Terrain.terrainData;
        Vector2 local = new Vector2(
            Unit.Map(0, data.heightmapResolution - 1, 0, data.size.x, (float)x),
            Unit.Map(0, data.heightmapResolution - 1, 0, data.size.z, (float)y)
        );
        Vector2 translation = Terrain.transform.position.ToHorizontal();
        return translation + local;
    }

    public Bounds2D GetBounds()
    {
        Vector2 min = Terrain.transform.position.ToHorizontal();

        return new Bounds2D(min, min + Terrain.terrainData.size.ToHorizontal());
    }

    public Vector2 LocalPosition(Vector2 position)
    {
        return position - transform.position.ToHorizontal();
    }

    public Vector2 LocalPositionAtCoordinates(int x, int y)
    {
        TerrainData data = Terrain.terrainData;
        return new Vector2(
            Unit.Map(0, (float) data.heightmapResolution - 1, 0, data.size.x, x),
            Unit.Map(0, (float) data.heightmapResolution - 1, 0, data.size.z, y)
        );
    }

    public Vector2Int GetCoordinatesAt(Vector2 worldPosition)
    {
        TerrainData data = Terrain.terrainData;
        Vector2 local = worldPosition - Terrain.transform.position.ToHorizontal();
        // Example: size.x 1000 and resolution 513 put local x 500 at 500 / 1000 * 512 = 256.
        // Nothing clamps, so positions off the terrain give indices below 0 or past resolution-1.
        float x = local.x / (float)data.size.x * (data.heightmapResolution - 1);
        float z = local.y / (float)data.size.z * (data.heightmapResolution - 1);
        int nx = Mathf.RoundToInt(x);
        int nz = Mathf.RoundToInt(z);
        return new Vector2Int(nx, nz);
    }

    public Vector2 GetFloatCoordinatesAt(Vector2 worldPosition)
    {
        TerrainData data = Terrain.terrainData;
        Vector2 local = worldPosition - Terrain.transform.position.ToHorizontal();
        // This is the same scaling as GetCoordinatesAt, but it keeps the fractional part instead
        // of rounding.
        float x = local.x / (float)data.size.x * (data.heightmapResolution - 1);
        float z = local.y / (float)data.size.z * (data.heightmapResolution - 1);
        return new Vector2(x, z);
    }

    /// <summary>
    /// This is the same mapping as WorldPositionAtCoordinates, with resolution, size and
    /// translation passed in instead of read from the Terrain.
    /// </summary>
    public static Vector2 WorldPositionAtCoordinatesFast(int x, int y, int terrainResolution, float terrainSizeX, float terrainSizeY, Vector2 terrainTransform)
    {
        Vector2 local = new Vector2(
            Unit.Map(0, terrainResolution - 1, 0, terrainSizeX, (float)x),
            Unit.Map(0, terrainResolution - 1, 0, terrainSizeY, (float)y)
        );
        return terrainTransform + local;
    }
}
