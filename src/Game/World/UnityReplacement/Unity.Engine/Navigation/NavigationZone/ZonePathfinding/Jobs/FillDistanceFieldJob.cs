/*
 * Builds a signed distance-like field from the movement grid. Cells on the boundary between Free
 * and non-Free seed a Dijkstra-style flood that spreads separately through passable and impassable
 * cells, with each step costing five times the cell spacing. Values start at the InitialCost cap,
 * so the field flattens out far from any boundary. Afterwards every non-Free cell is negated,
 * giving positive values in free space and negative ones in obstacles or outside the zone. The
 * open list is an unsorted array scanned for its minimum.
 */
using Unity.Burst;
using Unity.Mathematics;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using DORBEDEX.Structures;
using DORBEDEX;

[BurstCompile]
public struct FillDistanceFieldJob : IJob
{
    /// <summary>
    /// With cells 1 wide, seeds hold 1 and each straight step adds 5, so 6, 11, 16, 21 and 26 fit
    /// under this cap and the sixth cell out stays at 30.
    /// </summary>
    const float InitialCost = 30;
    
    [ReadOnly]
    public NativeSpatialGrid<ZoneMovementData.CellMovement> MovementMap;
    [DeallocateOnJobCompletion]
    public NativeArray<ZoneMovementData.NodeWorkData.PriorityNode> OpenNodes;
    /// <summary>
    /// Not set from outside, so it starts at 0 each run.
    /// </summary>
    int OpenNodesCount;

    public NativeSpatialGrid<float> DistanceMap;

    public void Execute()
    {
        // A diagonal step spans the cell's diagonal; 1 by 1 cells give about 1.414.
        float diagCost = MovementMap.CellSize.magnitude;
        float straightX = MovementMap.CellSize.x;
        float straightY = MovementMap.CellSize.y;

        //fill distance map with max
        for (int i = 0; i < MovementMap.Data.Length; i++)
        {
            DistanceMap.Data[i] = InitialCost;
        }

        //search boundaries and enqueue used and unused points respectively
        for (int i = 0; i < MovementMap.Data.Length; i++)
        {
            Point p = MovementMap.GetCellIndex(i);
            var value = MovementMap.Data[i];
            // Both sides of each boundary are seeded. Off-grid neighbours count as impassable, so
            // free cells along the grid edge are seeded too.
            if (IsPassable(p) && IsNextToUnpassable(p))
            {
                DistanceMap.Data[i] = straightX;
                Enqueue(p, straightX);
            }
            else if (!IsPassable(p) && IsNextToPassable(p))
            {
                DistanceMap.Data[i] = straightX;
                Enqueue(p, straightX);
            }
        }

        // Limits how many nodes are dequeued; any still open when it runs out are left at their
        // current values.
        int maxIterations = 50000;
        //flood fill explore
        while (OpenNodesCount > 0 && maxIterations-- > 0)
        {
            var nodeData = Dequeue();
            float originDistance = nodeData.Priority;
            // The flood only enters cells with the same passability as the cell it leaves, so each
            // side is measured from the boundary on its own.
            bool testPassable = IsPassable(nodeData.Cell);

            int x = nodeData.Cell.x;
            int y = nodeData.Cell.y;
            Explore(new Point(x - 1, y + 1), testPassable, originDistance, 5 * diagCost);
            Explore(new Point(x + 1, y + 1), testPassable, originDistance, 5 * diagCost);
            Explore(new Point(x - 1, y - 1), testPassable, originDistance, 5 * diagCost);
            Explore(new Point(x + 1, y - 1), testPassable, originDistance, 5 * diagCost);
            Explore(new Point(x, y - 1), testPassable, originDistance, 5 * straightY);
            Explore(new Point(x, y + 1), testPassable, originDistance, 5 * straightY);
            Explore(new Point(x - 1, y), testPassable, originDistance, 5 * straightX);
            Explore(new Point(x + 1, y), testPassable, originDistance, 5 * straightX);
        }

        for (int i = 0; i < MovementMap.Data.Length; i++)
        {
            var value = MovementMap.Data[i];
            // None and Blocked cells both become negative.
            if (value != ZoneMovementData.CellMovement.Free)
            {
                DistanceMap.Data[i] *= -1;
            }
        }
    }

    bool IsNextToUnpassable(Point point)
    {
        // Seeding looks at four neighbours only, while exploration uses eight.
        return !IsPassable(new Point(point.x, point.y - 1)) || 
               !IsPassable(new Point(point.x, point.y + 1)) ||
               !IsPassable(new Point(point.x - 1, point.y)) ||
               !IsPassable(new Point(point.x + 1, point.y));
    }

    bool IsNextToPassable(Point point)
    {
        return IsPassable(new Point(point.x, point.y - 1)) || 
            IsPassable(new Point(point.x, point.y + 1)) ||
            IsPassable(new Point(point.x - 1, point.y)) ||
            IsPassable(new Point(point.x + 1, point.y));
    }

    bool IsPassable(Point point)
    {
        bool contains = MovementMap.Contains(point);
        if (!contains) return false;
        return MovementMap[point] == ZoneMovementData.CellMovement.Free;
    }

    void Explore(Point point, bool testPassable, float originaDistance, float cost)
    {
        bool contains = MovementMap.Contains(point);
        if (!contains) return;
        // Keeps the flood on its own side of the boundary.
        if (IsPassable(point) != testPassable) return;
        float oldDistance = DistanceMap[point];
        float newDistance = originaDistance + cost;
        // Only a strictly shorter distance re-enqueues a cell; a cell may then sit in the list
        // more than once, and its stale copy improves no neighbour.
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
    /// Finds the lowest priority by linear scan and moves the last entry into the gap so the array
    /// stays packed; the loop in Execute only calls it while the list is non-empty.
    /// </summary>
    ZoneMovementData.NodeWorkData.PriorityNode Dequeue()
    {
        int minI = -1;
        float min = float.MaxValue;
        for (int i = 0; i < OpenNodesCount; i++)
        {
            if (OpenNodes[i].Priority < min)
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
