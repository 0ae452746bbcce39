/*
 * Splits a terrain heightmap into square chunks of 32 samples per side and maps chunk grid
 * coordinates to their index in the resulting list. Chunks are added with x as the outer loop,
 * which is the order ChunkAtCoords assumes.
 */
using System.Collections.Generic;
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using UnityEngine;

public static class TerrainModificationUitls
{
    public const int ChuckSize = 32;

    public static int ChunkAtCoords(int resolution, int x, int y)
    {
        // mult is the number of chunks along one axis. Example: resolution 513 gives 512 / 32 + 1
        // = 17, so chunk (2, 5) has index 5 + 2 * 17 = 39.
        var mult = (resolution - 1) / ChuckSize + 1;
        return y + x * mult;
    }

    public static void CreateChunks(TerrainData terrainData, List<TerrainModificationWorkChunk> chunkBuffer)
    {
        var countX = (terrainData.heightmapWidth - 1) / ChuckSize + 1;
        var countY = (terrainData.heightmapHeight - 1) / ChuckSize + 1;

        for (int x = 0; x < countX; x++)
        {
            for (int y = 0; y < countY; y++)
            {
                var chunk = new TerrainModificationWorkChunk();

                chunk.OffsetX = x * ChuckSize;
                chunk.OffsetY = y * ChuckSize;
                // Edge chunks are cut short. With a width of 513, the chunk at offset 512 has a
                // CountX of 1.
                chunk.CountX  = Mathf.Min(ChuckSize, terrainData.heightmapWidth  - chunk.OffsetX);
                chunk.CountY  = Mathf.Min(ChuckSize, terrainData.heightmapHeight - chunk.OffsetY);
                
                chunk.Bounds  = new Bounds2D();

                chunk.Bounds.Min = terrainData.WorldPositionAtCoordinates(chunk.OffsetX, chunk.OffsetY);
                // Max is taken at offset plus count, which is the sample just past the chunk's
                // last one.
                chunk.Bounds.Max = terrainData.WorldPositionAtCoordinates(chunk.OffsetX + chunk.CountX , chunk.OffsetY + chunk.CountY);

                // World positions are indexed [x, y], while the height buffer below is indexed [y,
                // x].
                chunk.WorldPositions = new Vector2[chunk.CountX, chunk.CountY];

                for (int j = 0; j < chunk.CountX; j++)
                {
                    for (int k = 0; k < chunk.CountY; k++)
                    {
                        chunk.WorldPositions[j, k]= terrainData.WorldPositionAtCoordinates(chunk.OffsetX + j, chunk.OffsetY + k);
                    }
                }

                chunk.TerrainHeightBuffer            = new float[chunk.CountY, chunk.CountX];
                chunk.TerrainHeightLinearTempBuffer  = new float[chunk.CountX * chunk.CountY];

                chunkBuffer.Add(chunk);
            }
        }
    }
}
