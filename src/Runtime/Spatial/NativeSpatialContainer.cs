/*
 * Stores polygons tagged with a layer in a uniform grid of cells, entering each polygon in every
 * cell its bounding box spans, and answers point, circle and polygon overlap queries filtered by a
 * layer bit mask. Each cell keeps a managed list of polygons and parallel native lists of
 * flattened vertices, offsets and layers, which are appended to or rebuilt whenever that list
 * changes. Polygon queries gather candidates from the cells under the query's bounding box,
 * flatten them into temporary native arrays and run QueryPolygonJob over them, waiting for it to
 * finish before returning. The native lists are allocated persistently when the container is built
 * and are released by Dispose. Debug2D and Debug3D draw the grid and the registered polygons
 * through a MeshBuilder.
 */
using DORBEDEX;
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public class NativeSpatialContainer : ISpatialPolygonContainer
{
    /// <summary>
    /// One grid cell: its world-space rectangle, the polygons registered in it, and a native copy
    /// of those polygons kept in the same order as Polygons.
    /// </summary>
    public class Cell
    {
        public Bounds2D Bounds;
        public List<SpatialContainerPolygon> Polygons;
        public NativeCellData NativeData;
    }
    /// <summary>
    /// Flattened polygon data for one cell: entry k of PolygonOffsets is where polygon k starts in
    /// Vertices and entry k of Layers is its layer, and polygon k ends at the next offset, or at
    /// Vertices.Length for the last one. For example, polygons of 4 and 3 points give a Vertices
    /// length of 7 and offsets 0 and 4.
    /// </summary>
    public struct NativeCellData
    {
        public NativeList<Vector2> Vertices;
        public NativeList<int> PolygonOffsets;
        public NativeList<int> Layers;
    }

    /// <summary>
    /// Each grid index gets its Cell in InitialiseGrid.
    /// </summary>
    public SpatialGrid<Cell> Cells;

    /// <summary>
    /// Raised after the polygon has been added to all its cells.
    /// </summary>
    public event System.Action<SpatialContainerPolygon> OnPolygonAdded;
    /// <summary>
    /// Raised at the start of Unregister, while the polygon is still stored in its cells.
    /// </summary>
    public event System.Action<SpatialContainerPolygon> OnPolygonRemoved;
    
    public NativeSpatialContainer(Bounds2D bounds, float cellSize)
    {
        InitialiseGrid(bounds, cellSize);
    }

    /// <summary>
    /// Frees the persistent native lists of every cell; Register and Unregister write to those
    /// lists, so they cannot be used after this call.
    /// </summary>
    public void Dispose()
    {
        DisposeGrid();
    }

    /// <summary>
    /// Draws every cell outline in dark grey at the given height, then the terrain-projected
    /// contour of each registered polygon not on the Removable layer, coloured by layer; the set
    /// ensures a polygon stored in several cells is drawn once.
    /// </summary>
    public void Debug2D(MeshBuilder meshbuilder, float height)
    {
        if (!meshbuilder.Enabled) return;
        List<Color> colors = new List<Color>() {
            ColorPalette.Coral,
            ColorPalette.DeepGreen,
            ColorPalette.YellowGreen,
            ColorPalette.Orange,
            ColorPalette.MediumBlue
        };
        // Pads the five palette colours with random ones up to 50 entries, so layers 0 to 4 keep
        // fixed colours and higher layers wrap by modulo, e.g. layer 57 uses entry 7.
        while (colors.Count < 50)
        {
            colors.Add(DORBEDEX.Unity.RandomHelper.NextColor(Core.Random));
        }

        HashSet<SpatialContainerPolygon> addedPolygons = new HashSet<SpatialContainerPolygon>();
        foreach (var cell in Cells.Data)
        {
            meshbuilder.Parameters.DrawLines = true;
            meshbuilder.Parameters.DrawSurfaces = false;
            meshbuilder.Parameters.LineColor = ColorPalette.DarkGrey;
            meshbuilder.Parameters.SurfaceColor = ColorPalette.DeepGreen;
            meshbuilder.RectangleXZ(cell.Bounds.Center().FromHorizontal(height), cell.Bounds.Size.x, cell.Bounds.Size.y);
            foreach (var polygon in cell.Polygons)
            {
                if (polygon.Layer != (int)Game.Data.Layers.Removable) addedPolygons.Add(polygon);
            }
        }
        foreach (var polygon in addedPolygons)
        {
            meshbuilder.Parameters.LineColor = colors[polygon.Layer % colors.Count];
            meshbuilder.Contour(World.Terrain.Project(polygon.Polygon));
        }
    }

    public void Debug3D(MeshBuilder meshbuilder)
    {
        if (!meshbuilder.Enabled) return;
        // The fixed seed yields the same 51 colours on every call, so a layer keeps its colour
        // from frame to frame.
        System.Random rand = new System.Random(6542);
        List<Color> colors = new List<Color>();
        while (colors.Count < 51)
        {
            colors.Add(DORBEDEX.Unity.RandomHelper.NextColor(rand) * 0.5f);
        }

        HashSet<SpatialContainerPolygon> addedPolygons = new HashSet<SpatialContainerPolygon>();

        // A polygon spanning several cells is stored in each of them, so the set is filled first
        // to draw it only once.
        foreach (var cell in Cells.Data)
        {
            foreach (SpatialContainerPolygon polygon in cell.Polygons)
            {
                addedPolygons.Add(polygon);
            }
        }
        foreach (var polygon in addedPolygons)
        {
            if (polygon.Layer != (int)Game.Data.Layers.Removable)
            {
                float height = 8f;
                var polygonPoints = World.Terrain.Project(polygon.Polygon);
                polygonPoints.Select(v => v + Vector3.up * height).ToList();
                meshbuilder.Parameters.LineColor = colors[polygon.Layer % colors.Count];
                meshbuilder.Parameters.LineColor.a = 0.5f;
                meshbuilder.Parameters.SurfaceColor = colors[polygon.Layer % colors.Count];
                meshbuilder.Parameters.SurfaceColor.a = 0.5f;
                meshbuilder.Contour3D(polygonPoints, 8);
            }
        }
    }

    /// <summary>
    /// Creates the grid over the bounds and, for each index, a cell whose rectangle starts at
    /// Cells.Min plus the index times Cells.CellSize; with min (0,0) and cell size (10,10), index
    /// (2,1) spans (20,10) to (30,20).
    /// </summary>
    private void InitialiseGrid(Bounds2D bounds, float cellSize)
    {
        Cells = new SpatialGrid<Cell>(bounds.Min, bounds.Max, 1, 1);

        foreach (var index in Cells.Indices)
        {
            var cellMin = Cells.Min + new Vector2(Cells.CellSize.x * index.x, Cells.CellSize.y * index.y);
            Cells[index] = new Cell
            {
                Bounds = new Bounds2D(cellMin, cellMin + Cells.CellSize),
                Polygons = new List<SpatialContainerPolygon>(),
                NativeData = new NativeCellData()
            };
            // NativeData is a struct field of the Cell class, so these assignments update the
            // stored cell directly; the persistent lists live until DisposeGrid.
            Cells[index].NativeData.Vertices = new NativeList<Vector2>(Allocator.Persistent);
            Cells[index].NativeData.PolygonOffsets = new NativeList<int>(Allocator.Persistent);
            Cells[index].NativeData.Layers = new NativeList<int>(Allocator.Persistent);
        }
    }

    private void DisposeGrid()
    {
        foreach (var index in Cells.Indices)
        {
            Cells[index].NativeData.Vertices.Dispose();
            Cells[index].NativeData.PolygonOffsets.Dispose();
            Cells[index].NativeData.Layers.Dispose();
        }
    }
    
    /// <summary>
    /// Records the current vertex count as the polygon's offset before copying its points, then
    /// appends its layer, so the native lists stay aligned with Polygons.
    /// </summary>
    private void AddPolygonToCell(SpatialContainerPolygon spatialPolygon, Cell cell)
    {
        cell.Polygons.Add(spatialPolygon);

        var polygon = spatialPolygon.Polygon;
        int nativeDataOffset = cell.NativeData.Vertices.Length;
        for (int i = 0; i < polygon.Points.Length; i++)
        {
            cell.NativeData.Vertices.Add(polygon.Points[i]);
        }
        cell.NativeData.PolygonOffsets.Add(nativeDataOffset);
        cell.NativeData.Layers.Add(spatialPolygon.Layer);
    }

    /// <summary>
    /// Leaves the cell untouched when the polygon is not in it. Otherwise the swap-remove moves the
    /// last polygon into the freed slot, changing the order, so the native lists are cleared and
    /// rebuilt from the whole managed list instead of being patched; the cost grows with the cell's
    /// total vertex count.
    /// </summary>
    private void RemovePolygonFromCell(SpatialContainerPolygon spatialPolygon, Cell cell)
    {
        int index = cell.Polygons.IndexOf(spatialPolygon);        
        if (index == -1)    return;

        cell.Polygons.SwapRemove(index);
        cell.NativeData.Vertices.Clear();
        cell.NativeData.PolygonOffsets.Clear();
        cell.NativeData.Layers.Clear();

        for (int i = 0; i < cell.Polygons.Count; i++)
        {
            var polygon = cell.Polygons[i];
            int nativeDataOffset = cell.NativeData.Vertices.Length;
            for (int j = 0; j < polygon.Polygon.Points.Length; j++)
            {
                cell.NativeData.Vertices.Add(polygon.Polygon.Points[j]);
            }
            cell.NativeData.PolygonOffsets.Add(nativeDataOffset);
            cell.NativeData.Layers.Add(polygon.Layer);
        }
    }

    /// <summary>
    /// Adds the polygon to every cell from the one holding its bounds' minimum corner to the one
    /// holding its maximum corner, inclusive, so a box spanning 2 by 3 cells is stored six times;
    /// then notifies listeners and returns the same instance.
    /// </summary>
    public SpatialContainerPolygon Register(SpatialContainerPolygon polygon)
    {
        var min = Cells.GetCellIndexBounded(polygon.Polygon.Bounds.Min);
        var max = Cells.GetCellIndexBounded(polygon.Polygon.Bounds.Max);
        for (int i = min.x; i <= max.x; i++)
            for (int j = min.y; j <= max.y; j++)
            {
                AddPolygonToCell(polygon, Cells[i, j]);
            }
        OnPolygonAdded?.Invoke(polygon);
        return polygon;
    }

    /// <summary>
    /// Notifies listeners first, then removes the polygon from the cell range computed from its
    /// current bounds, the same way Register computes it.
    /// </summary>
    public void Unregister(SpatialContainerPolygon polygon)
    {
        OnPolygonRemoved?.Invoke(polygon);
        var min = Cells.GetCellIndexBounded(polygon.Polygon.Bounds.Min);
        var max = Cells.GetCellIndexBounded(polygon.Polygon.Bounds.Max);
        for (int i = min.x; i <= max.x; i++)
            for(int j = min.y; j <= max.y; j++)
            {
                RemovePolygonFromCell(polygon, Cells[i,j]);
            }
    }

    /// <summary>
    /// Each overload wraps its data in a new SpatialContainerPolygon; the returned instance is the
    /// one to pass to Unregister, which locates it with IndexOf in each cell's list.
    /// </summary>
    public SpatialContainerPolygon Register(Polygon polygon, int layer, object owner)
    {
        return Register(new SpatialContainerPolygon()
        {
            Polygon = polygon,
            Layer = layer,
            Owner = owner
        });
    }

    public SpatialContainerPolygon Register(Polygon polygon, int layer, GameObject go)
    {
        return Register(new SpatialContainerPolygon()
        {
            Polygon = polygon,
            Layer = layer,
            GameObject = go
        });
    }

    public SpatialContainerPolygon Register(Polygon polygon, int layer, InstancingRendererComponenent propSystem, int instanceId)
    {
        return Register(new SpatialContainerPolygon()
        {
            Polygon = polygon,
            Layer = layer,
            PropSystem = propSystem,
            InstanceId = instanceId
        });
    }

    /// <summary>
    /// The circle is replaced by a polygon from PolygonHelper.FromCircle, so results follow that
    /// polygon rather than the exact circle.
    /// </summary>
    public List<SpatialContainerPolygon> QueryCircle(Vector2 position, float radius, int layerMask)
    {
        // Convert circle to polygon
        Polygon queryPolygon = PolygonHelper.FromCircle(position, radius, 16);
        return QueryPolygon(queryPolygon, layerMask);
    }

    /// <summary>
    /// Only the polygons of the single cell containing position are tested; a polygon passes the
    /// mask when its layer shares at least one bit with layerMask, e.g. layer 4 with mask 6.
    /// </summary>
    public List<SpatialContainerPolygon> QueryPoint(Vector2 position, int layerMask)
    {
        List<SpatialContainerPolygon> polygons = new List<SpatialContainerPolygon>();
        {
            foreach (var polygon in Cells.Get(position).Polygons)
            {
                if ((polygon.Layer & layerMask) == 0) continue;
                if (polygon.Polygon.Contains(position))
                {
                    polygons.Add(polygon);
                }
            }
        }
        return polygons;
    }

    public bool QueryPointIntersects(Vector2 position, int layerMask)
    {
        return false;
    }

    /// <summary>
    /// Queries with fewer than three points return an empty list. Candidates come from cells in the
    /// query's bounding-box range whose rectangle overlaps it, keeping polygons whose layer matches
    /// the mask and whose bounds overlap the query bounds; the exact test runs in QueryPolygonJob.
    /// </summary>
    public List<SpatialContainerPolygon> QueryPolygon(Polygon polygon, int layerMask)
    {
        List<SpatialContainerPolygon> intersectedPolygons = new List<SpatialContainerPolygon>();
        if (polygon.Points.Length < 3) return intersectedPolygons;
        List<SpatialContainerPolygon> potentialPolygons = new List<SpatialContainerPolygon>();
        
        foreach (var index in Cells.GetIndices(polygon.Bounds.Min, polygon.Bounds.Max))
        {
            var cell = Cells[index];
            if (!cell.Bounds.Intersects(polygon.Bounds)) continue;
            foreach (var p in cell.Polygons)
            {
                if ((p.Layer & layerMask) == 0) continue;
                if (p.Polygon.Bounds.Intersects(polygon.Bounds))
                {
                    potentialPolygons.Add(p);
                }
            }
        }
        
        // While we could pass the polygons to a job directly, it is more effective to create a fast-path flat array structure.
        int numVertices = potentialPolygons.Sum(p => p.Polygon.Points.Length);

        var job = new QueryPolygonJob();
        job.QueryPolygon = new NativeArray<Vector2>(polygon.Points, Allocator.TempJob);
        // With candidates of 4 and 3 points, start indices are 0 and 4 in a 7-point array, and the
        // job takes the last candidate's end from the array length. Uninitialized memory is fine
        // because the loop below writes every start and point.
        job.OtherPolygonsStartIndex = new NativeArray<int>(potentialPolygons.Count, Allocator.TempJob, NativeArrayOptions.UninitializedMemory);
        job.Intersections = new NativeArray<int>(potentialPolygons.Count, Allocator.TempJob, NativeArrayOptions.UninitializedMemory);
        job.OtherPolygonsPoints = new NativeArray<Vector2>(numVertices, Allocator.TempJob, NativeArrayOptions.UninitializedMemory);

        int offset = 0;
        for(int i = 0; i < potentialPolygons.Count; i++)
        {
            job.OtherPolygonsStartIndex[i] = offset;
            foreach(var point in potentialPolygons[i].Polygon.Points)
            {
                job.OtherPolygonsPoints[offset] = point;
                offset++;
            }
        }

        // One job index per candidate, batch size 1; Complete blocks at once, so the query is
        // synchronous and the results can be read and the arrays disposed right after.
        var jobHandle = job.Schedule(potentialPolygons.Count, 1);
        jobHandle.Complete();

        for(int i = 0; i < potentialPolygons.Count; i++)
        {
            // A nonzero entry marks a candidate that overlaps the query polygon.
            if (job.Intersections[i] == 0) continue;
            intersectedPolygons.Add(potentialPolygons[i]);
        }

        job.QueryPolygon.Dispose();
        job.OtherPolygonsStartIndex.Dispose();
        job.Intersections.Dispose();    
        job.OtherPolygonsPoints.Dispose();
        
        return intersectedPolygons;
    }

    /// <summary>
    /// True when the circle query returns at least one polygon; the full list is still built.
    /// </summary>
    public bool QueryCircleIntersects(Vector2 position, float radius, int layerMask)
    {
        return QueryCircle(position, radius, layerMask).Count > 0;
    }

    /// <summary>
    /// True when the polygon query returns at least one polygon; the full list is still built.
    /// </summary>
    public bool QueryPolygoneIntersects(Polygon polygon, int layerMask)
    {
        return QueryPolygon(polygon, layerMask).Count > 0;
    }
}
