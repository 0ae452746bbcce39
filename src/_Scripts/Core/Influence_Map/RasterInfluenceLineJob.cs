/*
 * Burst-compiled job that adds each source's influence into the grid, one source at a time. A
 * source is a segment from StartPosition to EndPosition with a radius. Cells near the segment
 * receive Value times the squared falloff factor. The four arrays must share one length and
 * indexing, and they are freed when the job completes.
 */
using Unity.Mathematics;
using DORBEDEX.Structures;
using UnityEngine;
using DORBEDEX.Unity;
using Unity.Jobs;
using Unity.Collections;
using Unity.Burst;
using DORBEDEX.Unity.Geometry;

[BurstCompile]
public struct RasterInfluenceLineJob : IJob
{
    public NativeSpatialGrid<half> Grid;
    [DeallocateOnJobCompletion]
    public NativeArray<Vector2> StartPosition;
    [DeallocateOnJobCompletion]
    public NativeArray<Vector2> EndPosition;
    [DeallocateOnJobCompletion]
    public NativeArray<float> Radius;
    [DeallocateOnJobCompletion]
    public NativeArray<float> Value;

    public void Execute()
    {
        for(int i = 0; i < StartPosition.Length; ++i)
        {
            var bounds = new Bounds2D(StartPosition[i], 0.0f, 0.0f);
            bounds.Encapsulate(EndPosition[i]);

            // The scan box is the segment's bounds grown by Radius on every side, so cells farther
            // than Radius along either axis are never visited.
            var minMaxIndices = Grid.GetMinMaxIndices(bounds.Min - Vector2.one * Radius[i], bounds.Max + Vector2.one * Radius[i]);
            for (int x = minMaxIndices.Min.x; x <= minMaxIndices.Max.x; ++x)
            {
                for (int y = minMaxIndices.Min.y; y <= minMaxIndices.Max.y; ++y)
                {
                    Vector2 cellCenter = Grid.GetCellCenter(x, y);

                    Vector2 projectedPos = StartPosition[i];
                    // A zero-length source uses its start point directly, so ProjectPointSegment
                    // is only called for real segments.
                    if (StartPosition[i] != EndPosition[i])
                    {
                        projectedPos = Math2D.ProjectPointSegment(cellCenter, StartPosition[i], EndPosition[i]);
                    }

                    // Half the cell diagonal is passed as the near end of the falloff range.
                    float cellSize = Grid.CellSize.magnitude;
                    float cellDistance = Vector2.Distance(cellCenter, projectedPos);
                    float influence = DORBEDEX.Unit.MapClamped(cellSize * 0.5f, Radius[i], 1f, 0f, cellDistance);
                    // Squaring the factor makes influence fall off faster: a factor of 0.5 adds a
                    // quarter of Value. Each addition is rounded to half.
                    Grid[x, y] = (half)(Grid[x, y] + Value[i] * influence * influence);
                }
            }
        }
    }
}
