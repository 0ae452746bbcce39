/*
 * Holds working state for one chunk: bounds, grid counts and offsets, a 2D array of world
 * positions, and height buffers.
 */
using DORBEDEX.Unity.Geometry;
using UnityEngine;

public class TerrainModificationWorkChunk
{
    public Bounds2D Bounds;
    public int CountX;
    public int CountY;
    public int OffsetX;
    public int OffsetY;
    public Vector2[,] WorldPositions;
    public float[,] TerrainHeightBuffer;
    public float[] TerrainHeightLinearTempBuffer;
}
