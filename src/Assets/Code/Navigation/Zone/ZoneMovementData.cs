using System.Collections.Generic;
using DORBEDEX.Structures;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;
using Snowtopia;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// Movement grids for one zone. Every native grid here is allocated as Persistent and stays alive
/// until Dispose is called.
/// </summary>
public class ZoneMovementData
{
    /// <summary>
    /// Define the size of a grid cell in world unit
    /// </summary>
    public const float CellSize = 2f;

    /// <summary>
    /// Define the amount of elements that will be stored in the path buffer.
    /// The amount of path is limited by this value.
    /// </summary>
    private const int   PolygonBufferSize = 1024;

    /// <summary>
    /// Controls the amount of threads allocated for the collision detection.
    /// I can't really find any reasonning about this number except that 8 seems to be ok.
    /// </summary>
    private const int CollisionsParallelChainsCount = 8;
    
    /// <summary>
    /// The values are bit flags, so a cell value can be tested with a bitwise and; None is the zero
    /// default.
    /// </summary>
    public enum CellMovement
    {
        None    = 0,
        Free    = 1 << 0,
        Blocked = 1 << 1
    }

    /// <summary>
    /// Stores all internal data to compute the movement grid of a zone
    /// </summary>
    public class ZoneWorkData
    {
        /// <summary>
        /// Computed grid of the zone that represent the movement states.
        /// Either free or blocked.
        /// </summary>
        public NativeSpatialGrid<CellMovement> MovementMap;
        
        /// <summary>
        /// Grid to determine If a point is inside the zone or not.
        /// The index of the polygon in the zone is stored in the data
        /// Example:
        /// If a point is inside the polygon of index 0 ; then the value is 0.
        /// </summary>
        public NativeSpatialGrid<int>          InsideZone;
        /// <summary>
        /// Grid to determine If a point is inside a blocker polygon or not.
        /// The index of the polygon in the zone is stored in the data
        /// Example:
        /// If a point is inside the polygon of index 0 ; then the value is 0.
        /// </summary>
        public NativeSpatialGrid<int>          InsideCollisions;
        
        /// <summary>
        /// Distance field to determine the shortest distance between a point and a blocker.
        /// </summary>
        public NativeSpatialGrid<float>        DistanceField;
        
        /// <summary>
        /// Buffer of grid data, this is used internally to process collision detection in parallel.
        /// The size of this buffer is <see cref="CollisionsParallelChainsCount"/>
        /// </summary>
        public List<NativeSpatialGrid<int>>    CollisionJobWorkBuffer;
        
        /// <summary>
        /// Buffer of grid data that stores the results of the parallel collision detection process.
        /// The size of this buffer is <see cref="CollisionsParallelChainsCount"/>
        /// </summary>
        public List<NativeSpatialGrid<int>>    CollisionJobResults;
    }

    public class NodeData
    {
        public NavigationNode Node;

        /// <summary>
        /// Stores the shortest path between all grid cell to a node for ponderation
        /// </summary>
        public NativeSpatialGrid<float>   DistanceMap;
        /// <summary>
        /// Stores the gradient of the distance map for each grid cell
        /// </summary>
        public NativeSpatialGrid<Vector2> GradientMap;
    }

    public class NodeWorkData
    {
        public struct PriorityNode
        {
            public Point Cell;
            public float Priority;
        }
        
        /// <summary>
        /// Store the internal state of pathfinding for nodes in a link
        /// </summary>
        public NativeArray<PriorityNode> OpenNodes;
    }
    
    
    
    public ZoneWorkData                                       WorkData;
    public Dictionary<NavigationNode, NodeData>               PerNodeData;
    public Dictionary<NavigationNode, NodeWorkData>           PerNodeWorkData;
    
    public Bounds2D                                           Bounds;

    public bool Ready;

    public ZoneMovementData(Bounds2D bounds)
    {
        WorkData = new ZoneWorkData();
        PerNodeData = new Dictionary<NavigationNode, NodeData>();
        PerNodeWorkData = new Dictionary<NavigationNode, NodeWorkData>();

        // Extend the bounds so the grid has a margin around the zone
        const float minSize = 10f;
        const float min = 6;
        // Always 10 world units, the larger of the two constants.
        float minExtend = Mathf.Max(minSize, min);
        bounds.Extends(minExtend);
        
        Bounds = bounds;
        
        // Init the grid
        var sizeX = Mathf.CeilToInt(bounds.Size.x / CellSize);
        var sizeY = Mathf.CeilToInt(bounds.Size.y / CellSize);
        WorkData.MovementMap = new NativeSpatialGrid<CellMovement>(bounds.Min, bounds.Max, sizeX, sizeY, Allocator.Persistent);
        // The per-cell jobs index these grids with the same cell index and iterate over one grid's
        // length, so all of them must share MovementMap's dimensions.
        WorkData.InsideZone = NativeSpatialGrid<int>.CreateCopy(WorkData.MovementMap);
        WorkData.InsideCollisions = NativeSpatialGrid<int>.CreateCopy(WorkData.MovementMap);
        WorkData.DistanceField = NativeSpatialGrid<float>.CreateCopy(WorkData.MovementMap);
        
        // Init the buffers for collision detection
        WorkData.CollisionJobWorkBuffer = new List<NativeSpatialGrid<int>>();
        // Each chain gets its own work buffer and result grid, so jobs on different chains never
        // write to the same grid.
        for (int i = 0; i < CollisionsParallelChainsCount; i++)
        {
            WorkData.CollisionJobWorkBuffer.Add(NativeSpatialGrid<int>.CreateCopy(WorkData.InsideZone));
        }
        WorkData.CollisionJobResults = new List<NativeSpatialGrid<int>>();
        for (int i = 0; i < CollisionsParallelChainsCount; i++)
        {
            WorkData.CollisionJobResults.Add(NativeSpatialGrid<int>.CreateCopy(WorkData.InsideZone));
        }

        // Init the per node data
        PerNodeData = new Dictionary<NavigationNode, NodeData>();
        PerNodeWorkData = new Dictionary<NavigationNode, NodeWorkData>();
    }

    /// <summary>
    /// Every job scheduled by this class must be completed before this is called, because those
    /// jobs still reference these grids.
    /// </summary>
    public void Dispose()
    {
        WorkData.MovementMap.Dispose();
        WorkData.InsideCollisions.Dispose();
        WorkData.InsideZone.Dispose();
        WorkData.DistanceField.Dispose();
        
        foreach (var grid in WorkData.CollisionJobResults)
        {
            grid.Dispose();
        }
        foreach (var grid in WorkData.CollisionJobWorkBuffer)
        {
            grid.Dispose();
        }

        // Node Data
        foreach (var nodeData in PerNodeData.Values)
        {
            nodeData.DistanceMap.Dispose();
            nodeData.GradientMap.Dispose();
        }
        foreach (var workData in PerNodeWorkData.Values)
        {
            workData.OpenNodes.Dispose();
        }
    }

    /// <summary>
    /// Returns null for a node that was never passed to ScheduleComputeNodeInfluence.
    /// </summary>
    public NodeData GetNodeData(NavigationNode node)
    {
        if (PerNodeData.ContainsKey(node))
        {
            return PerNodeData[node];
        }

        return null;
    }
    
    public JobHandle ScheduleComputeInsideZone(Polygon polygon)
    {
        var polygonArray = new NativeArray<Vector2>(polygon.Points, Allocator.TempJob);
        
        var job = new CheckInsideZoneJob
        {
            Polygon = polygonArray,
            ResultGrid = WorkData.InsideZone,
        };
        
        return job.Schedule();
    }

    public JobHandle ScheduleComputeObstacles(NativeSpatialContainer spatialContainer, int layer, JobHandle dependsOn)
    {
        // Only the spatial container cells overlapping the grid area are visited. Bounded indices
        // keep grid corners outside the container inside its range.
        Point min = spatialContainer.Cells.GetCellIndexBounded(WorkData.InsideCollisions.Min);
        Point max = spatialContainer.Cells.GetCellIndexBounded(WorkData.InsideCollisions.Max);
        
        JobHandle[] jobs = new JobHandle[CollisionsParallelChainsCount];
        for (int i = 0; i < CollisionsParallelChainsCount; i++)
        {
            // Every chain starts from dependsOn, so no collision job runs before the caller's work
            // is done.
            jobs[i] = JobHandle.CombineDependencies(new JobHandle(), dependsOn);
        }
        
        int chainIndex = 0;
        for (int x = min.x; x <= max.x; x++)
        {
            for (int y = min.y; y <= max.y; y++)
            {
                NativeSpatialContainer.Cell currentCell = spatialContainer.Cells[x, y];

                for (int p = 0; p < currentCell.Polygons.Count; p++)
                {
                    // Layer is a mask, so sharing any single bit with the requested layer is
                    // enough.
                    if ((currentCell.Polygons[p].Layer & layer) != 0)
                    {
                        // Matching polygons are dealt round-robin. With 20 of them, chains 0 to 3
                        // get 3 jobs and chains 4 to 7 get 2. Jobs in one chain run in sequence
                        // because they share a buffer and a result grid.
                        int chain = chainIndex % CollisionsParallelChainsCount;

                        var job = new CheckCollisionFromCellJob
                        {
                            CellData = currentCell.NativeData,
                            PolygonIndex = p,
                            WorkBuffer = WorkData.CollisionJobWorkBuffer[chain],
                            ResultGrid = WorkData.CollisionJobResults[chain]
                        };
                        jobs[chain] = job.Schedule(jobs[chain]);

                        chainIndex++;
                    }
                }
            }
        }

        JobHandle merge = new JobHandle();
        
        // Each merge waits for the previous merge as well as for its own chain, because all of
        // them write into InsideCollisions.
        for (int i = 0; i < CollisionsParallelChainsCount; i++)
        {
            merge = new MergeResultJob
            {
                InputData = WorkData.CollisionJobResults[i],
                Target = WorkData.InsideCollisions
            }
            .Schedule(WorkData.InsideCollisions.Data.Length, 128, JobHandle.CombineDependencies(merge, jobs[i]));
        }

        // The last merge depends on every earlier merge and chain, so this single handle covers
        // the whole obstacle pass.
        return merge;
    }
    
    public JobHandle ScheduleComputeCellMovement(JobHandle dependsOn)
    {
        // Reads InsideZone and InsideCollisions, so dependsOn must cover both
        // ScheduleComputeInsideZone and ScheduleComputeObstacles.
        return new CheckCellMovementJob
        {
            InsideZone = WorkData.InsideZone,
            InsideBlocker = WorkData.InsideCollisions,
            ResultGrid = WorkData.MovementMap
        }.Schedule(WorkData.InsideZone.Data.Length, 256, dependsOn);
    }

    public JobHandle ScheduleComputeDistanceField(JobHandle dependsOn)
    {
        // The open list has one entry per cell, enough to hold every cell at once.
        return new FillDistanceFieldJob
        {
            MovementMap = WorkData.MovementMap,
            OpenNodes = new NativeArray<NodeWorkData.PriorityNode>(WorkData.MovementMap.Data.Length, Allocator.TempJob),
            DistanceMap = WorkData.DistanceField
        }.Schedule(dependsOn);
    }

    public JobHandle ScheduleComputeNodeInfluence(NavigationNode node, JobHandle dependsOn)
    {
        // Init the data
        PerNodeData[node] = new NodeData();
        PerNodeData[node].Node = node;
        PerNodeData[node].DistanceMap = NativeSpatialGrid<float>.CreateCopy(WorkData.MovementMap);
        PerNodeData[node].GradientMap = NativeSpatialGrid<Vector2>.CreateCopy(WorkData.MovementMap);
        
        PerNodeWorkData[node] = new NodeWorkData();
        PerNodeWorkData[node].OpenNodes = new NativeArray<NodeWorkData.PriorityNode>(PerNodeData[node].DistanceMap.Data.Length, Allocator.Persistent);
        
        // Our zone can be larger than its associated node, so we have to check that the node is actually in the grid or not.
        // If it's outside we just ignore it. The other logic is based on the zone not the node.
        if (!PerNodeData[node].DistanceMap.Contains(node.Position))
        {
            // A default handle has nothing to wait on, and this node's maps keep their initial
            // contents.
            return new JobHandle();
        }
        
        // Ok, the job "per node" are split into two parts
        // + First we need to run the fill distance map algorithm
        // + Then we can resolve the gradient grid
        JobHandle intfluenceJob = new FillDistanceFromNodeJob
        {
            MovementMap = WorkData.MovementMap,
            BlockedCost = 100,
            OutsideCost = 4,
            OpenNodes = PerNodeWorkData[node].OpenNodes,
            StartPosition = node.Position,
            DistanceMap = PerNodeData[node].DistanceMap
        }.Schedule(dependsOn);

        // The gradient reads the finished distance map, so it is chained after the fill job.
        intfluenceJob = new FillGradientMapJob
        {
            DistanceMap = PerNodeData[node].DistanceMap,
            GradientMap = PerNodeData[node].GradientMap
        }.Schedule(intfluenceJob);
        
        return intfluenceJob;
    }
}
