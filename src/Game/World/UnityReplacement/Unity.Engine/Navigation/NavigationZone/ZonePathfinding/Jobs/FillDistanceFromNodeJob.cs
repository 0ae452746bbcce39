/*
 * Computes the travel cost from one start position to every cell with Dijkstra over eight
 * neighbours. Entering a Blocked cell multiplies the step by BlockedCost, and entering an outside
 * cell multiplies it by OutsideCost times 10. Paths therefore favour free cells while the rest of
 * the grid still gets finite values. Cells start at BlockedCost * OutsideCost * 15. The open list
 * is an unsorted array searched linearly, and this job does not free OpenNodes, so its owner must.
 */
using Unity.Burst;
using Unity.Mathematics;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using DORBEDEX.Structures;
using DORBEDEX;

[BurstCompile]
public struct FillDistanceFromNodeJob : IJob
{
    [ReadOnly]
    public NativeSpatialGrid<ZoneMovementData.CellMovement> MovementMap;
    [ReadOnly]
    public Vector2 StartPosition;
    [ReadOnly]
    public int BlockedCost;
    [ReadOnly]
    public int OutsideCost;
    public NativeArray<ZoneMovementData.NodeWorkData.PriorityNode> OpenNodes;
    int OpenNodesCount;

    public NativeSpatialGrid<float> DistanceMap;

    public void Execute()
    {
        // For example, BlockedCost 10 and OutsideCost 5 give a starting value of 750 in every
        // cell.
        float initialCost = BlockedCost * OutsideCost * 15;
        float diagCost = MovementMap.CellSize.magnitude;
        float straightX = MovementMap.CellSize.x;
        float straightY = MovementMap.CellSize.y;

        //fill distance map with max
        for (int i = 0; i < MovementMap.Data.Length; i++)
        {
            DistanceMap.Data[i] = initialCost;
        }

        Point start = MovementMap.GetCellIndex(StartPosition);
        // The start cell holds zero and is the only seed.
        DistanceMap[start] = 0;
        Enqueue(start, 0);

        // Limits how many nodes are dequeued; cells not reached by then keep the starting value.
        int maxIterations = 50000;

        //flood fill explore
        while (OpenNodesCount > 0 && maxIterations-- > 0)
        {
            var nodeData = Dequeue();
            float originDistance = nodeData.Priority;

            int x = nodeData.Cell.x;
            int y = nodeData.Cell.y;
            Explore(new Point(x - 1, y + 1), originDistance, diagCost);
            Explore(new Point(x + 1, y + 1), originDistance, diagCost);
            Explore(new Point(x - 1, y - 1), originDistance, diagCost);
            Explore(new Point(x + 1, y - 1), originDistance, diagCost);
            Explore(new Point(x, y - 1), originDistance, straightY);
            Explore(new Point(x, y + 1), originDistance, straightY);
            Explore(new Point(x - 1, y), originDistance, straightX);
            Explore(new Point(x + 1, y), originDistance, straightX);
        }
    }

    void Explore(Point point, float originaDistance, float cost)
    {
        bool contains = MovementMap.Contains(point);
        if (!contains) return;

        // The multiplier depends on the cell being entered: a straight step of 1 into a Blocked
        // cell with BlockedCost 10 costs 10, and into an outside cell with OutsideCost 5 costs 50.
        if (MovementMap[point] == ZoneMovementData.CellMovement.Blocked)
        {
            cost *= BlockedCost;
        }
        else if (MovementMap[point] == ZoneMovementData.CellMovement.None)
        {
            cost = cost * OutsideCost * 10;
        }

        float oldDistance = DistanceMap[point];
        float newDistance = originaDistance + cost;
        // Only a strict improvement re-enqueues, so the flood stops once no cell can be lowered.
        if (newDistance < oldDistance)
        {
            DistanceMap[point] = originaDistance + cost;
            Enqueue(point, newDistance);
        }
    }

    void Enqueue(Point index, float priority)
    {
        OpenNodes[OpenNodesCount++] = new ZoneMovementData.NodeWorkData.PriorityNode
        {
            Cell = index,
            Priority = priority
        };
    }

    /// <summary>
    /// Same packed-array minimum search as the distance field job.
    /// </summary>
    ZoneMovementData.NodeWorkData.PriorityNode Dequeue()
    {
        int minI = -1;
        float min = float.MaxValue;
        for(int i = 0; i < OpenNodesCount; i++)
        {
            if(OpenNodes[i].Priority < min)
            {
                minI = i;
                min = OpenNodes[i].Priority;
            }
        }
        var node = OpenNodes[minI];
        OpenNodes[minI] = OpenNodes[OpenNodesCount - 1];
        OpenNodesCount--;
        return node;
    }
}
