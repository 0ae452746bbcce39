/*
 * Classifies each grid cell from two masks. Cells outside the zone become None, cells inside the
 * zone and covered by a blocker become Blocked, and the rest become Free. It runs per cell in
 * parallel, so all three grids must share one layout and length.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using DORBEDEX.Structures;

[BurstCompile]
public struct CheckCellMovementJob : IJobParallelFor
{
    [ReadOnly]
    public NativeSpatialGrid<int> InsideZone;
    [ReadOnly]
    public NativeSpatialGrid<int> InsideBlocker;
    [WriteOnly]
    public NativeSpatialGrid<ZoneMovementData.CellMovement> ResultGrid;
    
    public void Execute(int index)
    {
        bool insideZone = InsideZone.Data[index] != 0;
        bool insideBlocker = InsideBlocker.Data[index] != 0;

        // Outside is checked before blocked, so a blocker beyond the zone edge still yields None.
        if (!insideZone)
        {
            ResultGrid.Data[index] = ZoneMovementData.CellMovement.None;
            return;
        }

        if (insideBlocker)
        {
            ResultGrid.Data[index] = ZoneMovementData.CellMovement.Blocked;
            return;
        }

        ResultGrid.Data[index] = ZoneMovementData.CellMovement.Free;
    }
}
