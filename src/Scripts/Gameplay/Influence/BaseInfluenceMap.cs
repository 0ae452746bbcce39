/*
 * Holds one influence value per cell of a square grid of half-precision floats spanning the given
 * 2D bounds, readable by world position. SyncTexture mirrors the grid into a texture of the same
 * size with one 16-bit float channel, for display. The grid lives in persistent native memory, so
 * Dispose must be called to free it.
 */
using DORBEDEX.Structures;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Experimental.Rendering;

// Classic CPU 2D array grid
public class BaseInfluenceMap : IInfluenceMapValue
{
    public NativeSpatialGrid<half> Grid;

    public float this[Vector2 position] => GetAt(position);
    public Texture2D Texture => m_texture;

    private Texture2D m_texture;


    public BaseInfluenceMap(DORBEDEX.Unity.Geometry.Bounds2D bounds, int resolution)
    {
        Grid = new NativeSpatialGrid<half>(bounds.Min, bounds.Max, resolution, resolution, Allocator.Persistent);
        m_texture = new Texture2D(resolution, resolution, GraphicsFormat.R16_SFloat, TextureCreationFlags.None);
    }

    public float GetAt(Vector2 position)
    {
        // Uses the bounded cell lookup, so positions outside the map still resolve to a cell
        // index.
        var index = Grid.GetCellIndexBounded(position);
        return (float)Grid[index];
    }

    public void SyncTexture()
    {
        // Copies the grid's raw bytes, which match the R16_SFloat layout one to one. The texture
        // shows grid changes only after this runs.
        m_texture.LoadRawTextureData(Grid.Data);
        m_texture.Apply();
    }

    public void Dispose()
    {
        Grid.Dispose();
    }
}
