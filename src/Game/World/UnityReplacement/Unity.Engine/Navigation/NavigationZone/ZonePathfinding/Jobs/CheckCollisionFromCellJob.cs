/*
 * Rasterises one polygon from a spatial container cell into a 0/1 mask with an even-odd scanline
 * fill, then ORs that mask into the result grid. The vertices of every polygon sit in one flat
 * array, and PolygonOffsets gives where each polygon starts. WorkBuffer is scratch space that is
 * cleared first, so one buffer can serve several polygons when the jobs run one after another.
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
public struct CheckCollisionFromCellJob : IJob
{
    [ReadOnly]
    public NativeSpatialContainer.NativeCellData CellData;
    public int PolygonIndex;
    public NativeSpatialGrid<int> WorkBuffer;
    public NativeSpatialGrid<int> ResultGrid;

    public void Execute()
    {
        //clear work buffer
        for (int i = 0; i < WorkBuffer.Data.Length; i++)
        {
            WorkBuffer.Data[i] = 0;
        }

        int startIndex = CellData.PolygonOffsets[PolygonIndex];
        // A polygon's vertex count is the gap to the next offset, or to the array end for the last
        // polygon; for example, offsets {0, 4, 9} with 12 vertices give sizes 4, 5 and 3.
        int polySize = PolygonIndex == CellData.PolygonOffsets.Length - 1 ? CellData.Vertices.Length - startIndex : CellData.PolygonOffsets[PolygonIndex + 1] - startIndex;

        for (int y = 0; y < WorkBuffer.CountY; y++)
        {
            float f = WorkBuffer.GetCellCenter(0, y).y;
            for (int i = 1; i <= polySize; i++)
            {
                // i % polySize wraps the final edge back to the first vertex, closing the polygon.
                var v1 = CellData.Vertices[startIndex + i % polySize];
                var v0 = CellData.Vertices[startIndex + i - 1];
                // The half-open test counts a vertex shared by two edges only once, so each row
                // toggles the right number of times.
                if (math.max(v1.y, v0.y) >= f && math.min(v1.y, v0.y) < f)
                {
                    float x = MathHelper.Map(v1.y, v0.y, v1.x, v0.x, f);
                    int minX = math.max(ResultGrid.GetCellIndexBounded(new Vector2(x, f)).x, 0);
                    for (int px = minX; px < ResultGrid.CountX; px++)
                    {
                        // Flips every cell from the crossing to the row end, so cells crossed an
                        // odd number of times end up inside.
                        WorkBuffer[px, y] = 1 - WorkBuffer[px, y];
                    }
                }
            }
        }

        for (int i = 0; i < WorkBuffer.Data.Length; i++)
        {
            // The OR keeps cells already marked by other polygons.
            ResultGrid.Data[i] = ResultGrid.Data[i] | WorkBuffer.Data[i];
        }
    }
}
