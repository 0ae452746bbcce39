/*
 * Stores 2D polygons tagged with layer bits in a uniform grid for overlap queries. The constructor
 * splits the bounds into cells. Register adds a polygon to every cell its bounding box overlaps
 * and rebuilds that cell's flattened native arrays, and Unregister removes it from every cell.
 * Point queries test exact containment in the single cell under the point. Circle queries become a
 * 16-sided polygon and go through the polygon query, which gathers candidates by bounds and runs
 * QueryPolygonJob over them. The native arrays are persistent, so Dispose must be called to free
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;
using Polygon = DORBEDEX.Unity.Geometry.Polygon.Polygon;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public class SpatialContainer : ISpatialPolygonContainer
{
    /// <summary>
    /// Polygons holds every registered polygon whose bounds overlap this cell, so a polygon
    /// spanning several cells appears in each of them. NativeData mirrors that list in flat form.
    /// </summary>
    public class Cell
    {
        public Bounds2D Bounds;
        public List<SpatialContainerPolygon> Polygons;
        public NativeCellData NativeData;
    }

    /// <summary>
    /// Points holds all the cell's polygon vertices back to back. Indices[i] is where polygon i
    /// starts in Points, and Layers[i] is its layer.
    /// </summary>
    public class NativeCellData
    {
        public NativeArray<Vector2> Points;
        public NativeArray<int> Indices;
        public NativeArray<int> Layers;
    }

    SpatialGrid<Cell> m_cells;

    public SpatialContainer(Bounds2D bounds, float cellSize)
    {
        // Rounding up makes the grid cover the whole bounds: a 100 by 30 area with cellSize 25
        // gives 4 by 2 cells.
        int countX = Mathf.CeilToInt(bounds.Size.x / cellSize);
        int countY = Mathf.CeilToInt(bounds.Size.y / cellSize);

        m_cells = new SpatialGrid<Cell>(bounds.Min, bounds.Max, countX, countY);

        foreach (Point index in m_cells.Indices)
        {
            // A cell's min corner is the grid origin plus the cell index times the grid's cell
            // size.
            Vector2 min = m_cells.Min + new Vector2(m_cells.CellSize.x * index.x,
                m_cells.CellSize.y * index.y);
            Vector2 max = min + m_cells.CellSize;

            m_cells[index] = new Cell()
            {
                Bounds = new Bounds2D(min, max),
                Polygons = new List<SpatialContainerPolygon>(),
                NativeData = new NativeCellData(),
            };
            
            // Gives every cell created, empty arrays from the start, so Dispose and later rebuilds
            // always find created arrays.
            SpatialContainerNativeHelper.ComputeNativeData(m_cells[index]);
        }
    }

    public List<SpatialContainerPolygon> QueryCircle(Vector2 position, float radius, int layerMask)
    {
        // The circle is approximated by 16 points, so results can differ from a true circle near
        // its edge.
        Polygon polygon = PolygonHelper.FromCircle(position, radius, 16);
        return QueryPolygon(polygon, layerMask);
    }

    public List<SpatialContainerPolygon> QueryPoint(Vector2 position, int layerMask)
    {
        // Only the cell under the point is checked. That is enough because Register puts each
        // polygon in every cell its bounds overlap.
        Cell cell = m_cells.Get(position);

        List<SpatialContainerPolygon> polygons = new List<SpatialContainerPolygon>();

        foreach (SpatialContainerPolygon poly in cell.Polygons)
        {
            // A polygon matches if its layer shares any bit with the mask, so a mask of 0 matches
            // nothing.
            if ((poly.Layer & layerMask) != 0)
            {
                if (poly.Polygon.Contains(position))
                {
                    polygons.Add(poly);
                }
            }
        }

        return polygons;
    }

    public List<SpatialContainerPolygon> QueryPolygon(Polygon polygon, int layerMask)
    {
        List<SpatialContainerPolygon> polygons = new List<SpatialContainerPolygon>();

        List<SpatialContainerPolygon> otherPolygons = new List<SpatialContainerPolygon>();
        // The first pass is a cheap filter: it keeps polygons in the overlapped cells whose layer
        // matches and whose bounds meet the query's bounds. The exact test happens in the job.
        foreach (Point index in m_cells.GetIndices(polygon.Bounds.Min, polygon.Bounds.Max))
        {
            Cell cell = m_cells[index];
            if (cell.Bounds.Intersects(polygon.Bounds))
            {
                foreach (SpatialContainerPolygon otherPolygon in cell.Polygons)
                {
                    if ((otherPolygon.Layer & layerMask) != 0)
                    {
                        if (otherPolygon.Polygon.Bounds.Intersects(polygon.Bounds))
                        {
                            otherPolygons.Add(otherPolygon);
                        }
                    }
                }
            }
        }


        #region Jobs Computing auto inter between polygon

        // Candidates are flattened in the same layout as NativeCellData, with a start offset per
        // polygon and the points back to back. The job reads that layout.
        int totalAmountOfPoints = otherPolygons.Sum(p => p.Polygon.Points.Length);

        QueryPolygonJob polygonJob = new QueryPolygonJob
        {
            QueryPolygon = new NativeArray<Vector2>(polygon.Points, Allocator.TempJob),
            OtherPolygonsStartIndex = new NativeArray<int>(otherPolygons.Count, Allocator.TempJob, NativeArrayOptions.UninitializedMemory),
            Intersections = new NativeArray<int>(otherPolygons.Count, Allocator.TempJob, NativeArrayOptions.UninitializedMemory),
            OtherPolygonsPoints = new NativeArray<Vector2>(totalAmountOfPoints, Allocator.TempJob, NativeArrayOptions.UninitializedMemory)
        };

        int index0 = 0;
        for (int i = 0; i < otherPolygons.Count; i++)
        {
            polygonJob.OtherPolygonsStartIndex[i] = index0;
            foreach (Vector2 point in otherPolygons[i].Polygon.Points)
            {
                polygonJob.OtherPolygonsPoints[index0] = point;
                ++index0;
            }
        }

        // Runs one work item per candidate with batch size 1. Complete blocks until the job is
        // done, so Intersections can be read straight away and the TempJob arrays disposed in the
        // same call.
        JobHandle jobHandle = polygonJob.Schedule(otherPolygons.Count, 1);

        jobHandle.Complete();

        for (int i = 0; i < otherPolygons.Count; i++)
        {
            // A nonzero entry marks the candidate as intersecting the query polygon. With no
            // candidates the arrays are empty and the result is empty.
            if (polygonJob.Intersections[i] != 0)
            {
                polygons.Add(otherPolygons[i]);
            }
        }

        polygonJob.QueryPolygon.Dispose();
        polygonJob.OtherPolygonsStartIndex.Dispose();
        polygonJob.Intersections.Dispose();
        polygonJob.OtherPolygonsPoints.Dispose();

        #endregion

        return polygons;
    }

    public bool QueryPointIntersects(Vector2 position, int layerMask)
    {
        return QueryPoint(position, layerMask).Count > 0;
    }

    public bool QueryCircleIntersects(Vector2 position, float radius, int layerMask)
    {
        return QueryCircle(position, radius, layerMask).Count > 0;
    }

    public bool QueryPolygoneIntersects(Polygon polygon, int layerMask)
    {
        return QueryPolygon(polygon, layerMask).Count > 0;
    }

    /// <summary>
    /// The three Register overloads differ only in which owner fields they fill. This one stores a
    /// plain object owner.
    /// </summary>
    public SpatialContainerPolygon Register(Polygon polygon, int layer, object owner)
    {
        SpatialContainerPolygon spatialPoly = new SpatialContainerPolygon
        {
            Polygon = polygon,
            Layer = layer,
            Owner = owner,
        };

        // The corner cells of the polygon's bounds fix an inclusive range of cells to scan.
        Point minIndex = m_cells.GetCellIndexBounded(polygon.Bounds.Min);
        Point maxIndex = m_cells.GetCellIndexBounded(polygon.Bounds.Max);

        for (int x = minIndex.x; x <= maxIndex.x; x++)
        {
            for (int y = minIndex.y; y <= maxIndex.y; y++)
            {
                var cell = m_cells[x, y];

                // This skips cells in the range whose bounds miss the polygon's bounds.
                if (cell.Bounds.Intersects(polygon.Bounds))
                {
                    cell.Polygons.Add(spatialPoly);
                    
                    // Each registration rebuilds the cell's whole native copy, so its cost grows
                    // with the number of polygons already in the cell.
                    SpatialContainerNativeHelper.ComputeNativeData(cell);
                }
            }
        }

        return spatialPoly;
    }

    public SpatialContainerPolygon Register(Polygon polygon, int layer, GameObject go)
    {
        SpatialContainerPolygon spatialPoly = new SpatialContainerPolygon
        {
            Polygon = polygon,
            Layer = layer,
            GameObject = go,
        };

        Point minIndex = m_cells.GetCellIndexBounded(polygon.Bounds.Min);
        Point maxIndex = m_cells.GetCellIndexBounded(polygon.Bounds.Max);

        for (int x = minIndex.x; x <= maxIndex.x; x++)
        {
            for (int y = minIndex.y; y <= maxIndex.y; y++)
            {
                var cell = m_cells[x, y];

                if (cell.Bounds.Intersects(polygon.Bounds))
                {
                    cell.Polygons.Add(spatialPoly);
                    
                    SpatialContainerNativeHelper.ComputeNativeData(cell);
                }
            }
        }

        return spatialPoly;
    }


    public SpatialContainerPolygon Register(Polygon polygon, int layer, InstancingRendererComponenent propSystem, int instanceId)
    {
        SpatialContainerPolygon spatialPoly = new SpatialContainerPolygon
        {
            Polygon = polygon,
            Layer = layer,
            PropSystem = propSystem,
            InstanceId = instanceId,
        };

        // A corner outside the grid falls back to the first or last cell. A polygon whose min lies
        // outside the grid is scanned from cell (0, 0).
        Point minIndex = new Point(0, 0);
        if (m_cells.Contains(polygon.Bounds.Min))
        {
            minIndex = m_cells.GetCellIndex(polygon.Bounds.Min);
        }
        
        Point maxIndex = new Point(m_cells.CountX - 1, m_cells.CountY - 1);
        if (m_cells.Contains(polygon.Bounds.Max))
        {
            maxIndex = m_cells.GetCellIndex(polygon.Bounds.Max);
        }
        
        for (int x = minIndex.x; x <= maxIndex.x; x++)
        {
            for (int y = minIndex.y; y <= maxIndex.y; y++)
            {
                var cell = m_cells[x, y];
                
                if (cell.Bounds.Intersects(polygon.Bounds))
                {
                    cell.Polygons.Add(spatialPoly);

                    SpatialContainerNativeHelper.ComputeNativeData(cell);
                }
            }
        }

        return spatialPoly;
    }

    /// <summary>
    /// Every cell is scanned because the polygon's cells are not stored. Matching is by reference,
    /// and each affected cell's native data is rebuilt.
    /// </summary>
    public void Unregister(SpatialContainerPolygon polygon)
    {
        foreach (Cell cell in m_cells)
        {
            if (cell.Polygons.Contains(polygon))
            {
                cell.Polygons.Remove(polygon);
                
                SpatialContainerNativeHelper.ComputeNativeData(cell);
            }
        }
    }

    /// <summary>
    /// Draws each cell's outline in dark grey, then the terrain-projected contour of each distinct
    /// polygon, coloured by layer modulo 50. Polygons on the Removable layer are skipped.
    /// </summary>
    public void Debug2D(MeshBuilder meshbuilder, float height)
    {
        if (!meshbuilder.Enabled)
            return;

        List<Color> colors = new List<Color>(new[]
        {
            ColorPalette.Coral,
            ColorPalette.DeepGreen,
            ColorPalette.YellowGreen,
            ColorPalette.Orange,
            ColorPalette.MediumBlue,
        });

        // The first five colours are fixed. The rest come from Core.Random, so for layers 5 and up
        // the colours can change between calls.
        while (colors.Count < 50)
        {
            colors.Add(RandomHelper.NextColor(Core.Random));
        }

        // The set keeps a polygon that spans several cells from being drawn more than once.
        HashSet<SpatialContainerPolygon> allPolygon = new HashSet<SpatialContainerPolygon>();

        foreach (Cell cell in m_cells.Data)
        {
            meshbuilder.Parameters.DrawLines = true;
            meshbuilder.Parameters.DrawSurfaces = false;
            meshbuilder.Parameters.LineColor = ColorPalette.DarkGrey;
            meshbuilder.Parameters.SurfaceColor = ColorPalette.DeepGreen;

            meshbuilder.RectangleXZ(VectorHelper.FromHorizontal(cell.Bounds.Center(), height), cell.Bounds.Size.x,
                cell.Bounds.Size.y);

            foreach (var poly in cell.Polygons)
            {
                if (poly.Layer != (int)Game.Data.Layers.Removable)
                {
                    allPolygon.Add(poly);
                }
            }
        }
        
        foreach (var poly in allPolygon)
        {
            meshbuilder.Parameters.LineColor = colors[poly.Layer % colors.Count];
            meshbuilder.Contour(World.Terrain.Project(poly.Polygon));
        }
    }
    
    public void Debug3D(MeshBuilder meshbuilder)
    {
        if (!meshbuilder.Enabled)
            return;

        // A fixed seed gives the same 51 half-bright colours on every call, so each layer keeps
        // its colour.
        System.Random random = new System.Random(6542);

        List<Color> colors = new List<Color>();

        while (colors.Count < 51)
        {
            colors.Add(RandomHelper.NextColor(random) * 0.5f);
        }

        HashSet<SpatialContainerPolygon> allPolygon = new HashSet<SpatialContainerPolygon>();
        
        foreach (Cell cell in m_cells.Data)
        {
            foreach (var poly in cell.Polygons)
            {
                allPolygon.Add(poly);
            }
        }
        
        foreach (var poly in allPolygon)
        {
            float offset = 8;
            List<Vector3> points = World.Terrain.Project(poly.Polygon);

            points.Select(v => v + Vector3.up * offset).ToList();

            meshbuilder.Parameters.LineColor = colors[poly.Layer % colors.Count];
            meshbuilder.Parameters.LineColor.a = .5f;
            
            meshbuilder.Parameters.SurfaceColor = colors[poly.Layer % colors.Count];
            meshbuilder.Parameters.SurfaceColor.a = .5f;
            meshbuilder.Contour3D(points, 8);
        }
    }

    /// <summary>
    /// Frees every cell's native arrays. Each cell has created arrays because the constructor built
    /// them.
    /// </summary>
    public void Dispose()
    {
        foreach (Cell cell in m_cells)
        {
            cell.NativeData.Indices.Dispose();
            cell.NativeData.Layers.Dispose();
            cell.NativeData.Points.Dispose();
        }
    }
}

public static class SpatialContainerNativeHelper
{
    /// <summary>
    /// Rebuilds a cell's flat copy from its Polygons list. For example, polygons with 4 and 3
    /// points give Points of length 7, Indices of [0, 4] and one layer per polygon.
    /// </summary>
    public static void ComputeNativeData(SpatialContainer.Cell cell)
    {
        var nativeParameters = cell.NativeData;
        
        // Old arrays are freed before new ones are allocated, so repeated rebuilds do not leak
        // persistent memory.
        if (nativeParameters.Points.IsCreated) nativeParameters.Points.Dispose();
        if (nativeParameters.Indices.IsCreated) nativeParameters.Indices.Dispose();
        if (nativeParameters.Layers.IsCreated) nativeParameters.Layers.Dispose();
        
        int amountOfPolygons = cell.Polygons.Count;
        int amountOfPoints = 0;
        foreach (var p in cell.Polygons)
            amountOfPoints += p.Polygon.Points.Length;
        
        nativeParameters.Points = new NativeArray<Vector2>(amountOfPoints, Allocator.Persistent, NativeArrayOptions.ClearMemory);
        nativeParameters.Indices = new NativeArray<int>(amountOfPolygons, Allocator.Persistent, NativeArrayOptions.ClearMemory);
        nativeParameters.Layers = new NativeArray<int>(amountOfPolygons, Allocator.Persistent, NativeArrayOptions.ClearMemory);
        
        // now copy data
        int currentIndex = 0;
        for (int i = 0; i < amountOfPolygons; i++)
        {
            nativeParameters.Indices[i] = currentIndex;
            nativeParameters.Layers[i] = cell.Polygons[i].Layer;

            Vector2[] currentPoints = cell.Polygons[i].Polygon.Points;
            for (int p = 0; p < currentPoints.Length; p++)
            {
                nativeParameters.Points[currentIndex + p] = currentPoints[p];
            }

            currentIndex += currentPoints.Length;
        }
    }
}
