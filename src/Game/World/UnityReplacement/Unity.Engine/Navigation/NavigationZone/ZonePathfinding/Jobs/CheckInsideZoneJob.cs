/*
 * Sets a grid cell to 1 when its centre lies inside the zone polygon, using the same even-odd
 * scanline toggle per row. Cells are flipped rather than set, so ResultGrid must start at all
 * zeros. The polygon array is freed when the job completes.
 */
using Unity.Burst;
using Unity.Mathematics;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using DORBEDEX.Structures;
using DORBEDEX;
using DORBEDEX.Unity;

[BurstCompile]
public struct CheckInsideZoneJob : IJob
{
    [DeallocateOnJobCompletion]
    [ReadOnly]
    public NativeArray<Vector2> Polygon;
    public NativeSpatialGrid<int> ResultGrid;

    public void Execute()
    {
        //é semelhante a função Contains em ResultGrid, mas mais eficiente pois usa todos os dados
        for (int y = 0; y < ResultGrid.CountY; y++)
        {
            float f = ResultGrid.GetCellCenter(0, y).y;
            for (int i = 1; i <= Polygon.Length; i++)
            {
                // The modulo joins the last vertex back to the first to close the outline.
                var v1 = Polygon[i % Polygon.Length];
                var v0 = Polygon[i - 1];
                if (math.max(v1.y, v0.y) >= f && math.min(v1.y, v0.y) < f)
                {
                    float x = MathHelper.Map(v1.y, v0.y, v1.x, v0.x, f);
                    int minX = math.max(ResultGrid.GetCellIndexBounded(new Vector2(x, f)).x, 0);
                    for (int px = minX; px < ResultGrid.CountX; px++)
                    {
                        // For a row crossed at columns 2 and 6, the first crossing sets columns 2
                        // onward and the second clears 6 onward, leaving 2 to 5 at 1.
                        ResultGrid[px, y] = 1 - ResultGrid[px, y];
                    }
                }
            }
        }
    }
}
