/*
 * Copies a TerrainData and mirrors its heights into a CPU NativeArray and a GPU ComputeBuffer,
 * both flattened to one float per heightmap sample.
 */
using UnityEngine;
using Unity.Collections;

public class HeightmapData
{
    public TerrainData TerrainData;
    public NativeArray<float> NativeHeightBuffer;
    public ComputeBuffer GPUHeightBuffer;

    public static HeightmapData Initialise(TerrainData originalTerrainData)
    {
        int resolution = originalTerrainData.heightmapResolution;
        var data = new HeightmapData();
        // Instantiate clones the asset, so height edits do not touch the original TerrainData.
        data.TerrainData = UnityEngine.Object.Instantiate(originalTerrainData);
        // Persistent allocations stay valid until disposed. Both buffers hold resolution² floats,
        // for example 263169 at resolution 513.
        data.NativeHeightBuffer = new NativeArray<float>(resolution * resolution, Allocator.Persistent);
        data.GPUHeightBuffer = new ComputeBuffer(resolution * resolution, sizeof(float));

        float[,] heights = data.TerrainData.GetHeights(0, 0, resolution, resolution);
        for (int i = 0; i < data.NativeHeightBuffer.Length; ++i)
        {
            var (x, y) = TerrainDataUtils.FromLinearIndex(originalTerrainData, i);
            data.NativeHeightBuffer[i] = heights[x, y];
        }
        data.GPUHeightBuffer.SetData(data.NativeHeightBuffer);

        return data;
    }
}
