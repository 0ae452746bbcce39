/*
 * Adds one integer grid into another cell by cell in parallel. Both grids must have equal length,
 * and repeated merges accumulate counts rather than a 0/1 mask.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using DORBEDEX.Structures;

[BurstCompile]
public struct MergeResultJob : IJobParallelFor
{
    [ReadOnly]
    public NativeSpatialGrid<int> InputData;
    public NativeSpatialGrid<int> Target;
    public void Execute(int index)
    {
        Target.Data[index] = Target.Data[index] + InputData.Data[index];
    }
}
