// Stand-in for DORBEDEX.Structures.SpatialGrid<T> (studio framework): a uniform 2D grid of cells over a world
// rectangle, stored row by row (x fastest).
using System;
using System.Collections;
using System.Collections.Generic;
using DORBEDEX.Unity.Geometry;
using UnityEngine;

namespace DORBEDEX.Structures
{
    public class SpatialGrid<T> : IEnumerable<T>
    {
        public T[] Data;
        public Vector2 Min;
        public Vector2 Max;
        public Vector2 CellSize;
        public int CountX;
        public int CountY;

        public SpatialGrid(Vector2 min, Vector2 max, int countX, int countY)
        {
            Min = min;
            Max = max;
            CountX = countX;
            CountY = countY;
            CellSize = new Vector2((max.x - min.x) / countX, (max.y - min.y) / countY);
            Data = new T[countX * countY];
        }

        // A grid of square cells of the given size covering the bounds, centred on them.
        public static SpatialGrid<T> CreateAround(Bounds2D bounds, float cellSize)
        {
            int countX = Math.Max(1, (int)Math.Ceiling((bounds.Max.x - bounds.Min.x) / cellSize));
            int countY = Math.Max(1, (int)Math.Ceiling((bounds.Max.y - bounds.Min.y) / cellSize));
            var center = new Vector2((bounds.Min.x + bounds.Max.x) * 0.5f, (bounds.Min.y + bounds.Max.y) * 0.5f);
            var half = new Vector2(countX * cellSize * 0.5f, countY * cellSize * 0.5f);
            return new SpatialGrid<T>(center - half, center + half, countX, countY);
        }

        public T this[Point index]
        {
            get { return Data[index.x + index.y * CountX]; }
            set { Data[index.x + index.y * CountX] = value; }
        }

        public T this[int x, int y]
        {
            get { return Data[x + y * CountX]; }
            set { Data[x + y * CountX] = value; }
        }

        public IEnumerable<Point> Indices
        {
            get
            {
                for (int y = 0; y < CountY; y++)
                {
                    for (int x = 0; x < CountX; x++)
                    {
                        yield return new Point(x, y);
                    }
                }
            }
        }

        public T Get(Vector2 position)
        {
            return this[GetCellIndexBounded(position)];
        }

        public bool Contains(Vector2 position)
        {
            return position.x >= Min.x && position.x <= Max.x && position.y >= Min.y && position.y <= Max.y;
        }

        public Point GetCellIndex(int linearIndex)
        {
            return new Point(linearIndex % CountX, linearIndex / CountX);
        }

        public Point GetCellIndex(Vector2 position)
        {
            return new Point((int)Math.Floor((position.x - Min.x) / CellSize.x), (int)Math.Floor((position.y - Min.y) / CellSize.y));
        }

        public Point GetCellIndexBounded(Vector2 position)
        {
            Point index = GetCellIndex(position);
            return new Point(Math.Clamp(index.x, 0, CountX - 1), Math.Clamp(index.y, 0, CountY - 1));
        }

        public Vector2 GetCellCenter(Point index)
        {
            return new Vector2(Min.x + (index.x + 0.5f) * CellSize.x, Min.y + (index.y + 0.5f) * CellSize.y);
        }

        public (Point Min, Point Max) GetMinMaxIndices(Vector2 min, Vector2 max)
        {
            return (GetCellIndexBounded(min), GetCellIndexBounded(max));
        }

        // Every cell index overlapping the rectangle min..max (clamped to the grid).
        public IEnumerable<Point> GetIndices(Vector2 min, Vector2 max)
        {
            var (low, high) = GetMinMaxIndices(min, max);
            for (int y = low.y; y <= high.y; y++)
            {
                for (int x = low.x; x <= high.x; x++)
                {
                    yield return new Point(x, y);
                }
            }
        }

        public IEnumerable<Point> GetNeighbours4(Point index)
        {
            if (index.x > 0) yield return new Point(index.x - 1, index.y);
            if (index.x < CountX - 1) yield return new Point(index.x + 1, index.y);
            if (index.y > 0) yield return new Point(index.x, index.y - 1);
            if (index.y < CountY - 1) yield return new Point(index.x, index.y + 1);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)Data).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Data.GetEnumerator();
        }
    }
}
