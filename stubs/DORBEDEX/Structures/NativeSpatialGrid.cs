// Stand-in for DORBEDEX.Structures.NativeSpatialGrid<T> (studio framework): the job-friendly uniform 2D grid, a
// NativeArray stored row by row (x fastest, the Texture2D raw data order) over a world rectangle.
using System;
using Unity.Collections;
using UnityEngine;

namespace DORBEDEX.Structures
{
    public struct NativeSpatialGrid<T> where T : struct
    {
        public struct BillinearInterpolants
        {
            public Point cell00;
            public Point cell01;
            public Point cell10;
            public Point cell11;
            public float fX;
            public float fY;
        }

        public NativeArray<T> Data;
        public Vector2 Min;
        public Vector2 Max;
        public Vector2 CellSize;
        public int CountX;
        public int CountY;

        public NativeSpatialGrid(Vector2 min, Vector2 max, int countX, int countY, Allocator allocator)
        {
            Min = min;
            Max = max;
            CountX = countX;
            CountY = countY;
            CellSize = new Vector2((max.x - min.x) / countX, (max.y - min.y) / countY);
            Data = new NativeArray<T>(countX * countY, allocator);
        }

        // A new grid with the same shape as the other one (any element type), cleared.
        public static NativeSpatialGrid<T> CreateCopy<U>(NativeSpatialGrid<U> other) where U : struct
        {
            return new NativeSpatialGrid<T>(other.Min, other.Max, other.CountX, other.CountY, Allocator.Persistent);
        }

        public T this[int x, int y]
        {
            get { return Data[x + y * CountX]; }
            set { Data[x + y * CountX] = value; }
        }

        public T this[Point index]
        {
            get { return Data[index.x + index.y * CountX]; }
            set { Data[index.x + index.y * CountX] = value; }
        }

        public T Get(int x, int y)
        {
            return Data[x + y * CountX];
        }

        public bool Contains(Point index)
        {
            return index.x >= 0 && index.x < CountX && index.y >= 0 && index.y < CountY;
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

        public Vector2 GetCellCenter(int x, int y)
        {
            return new Vector2(Min.x + (x + 0.5f) * CellSize.x, Min.y + (y + 0.5f) * CellSize.y);
        }

        public (Point Min, Point Max) GetMinMaxIndices(Vector2 min, Vector2 max)
        {
            return (GetCellIndexBounded(min), GetCellIndexBounded(max));
        }

        // The four cell centres around the position (cell01 is +x, cell10 is +y) and the fractions between them.
        public BillinearInterpolants GetBillinearInterpolants(Vector2 position)
        {
            float gx = Math.Clamp((position.x - Min.x) / CellSize.x - 0.5f, 0f, CountX - 1);
            float gy = Math.Clamp((position.y - Min.y) / CellSize.y - 0.5f, 0f, CountY - 1);
            int x0 = Math.Min((int)gx, Math.Max(CountX - 2, 0));
            int y0 = Math.Min((int)gy, Math.Max(CountY - 2, 0));
            int x1 = Math.Min(x0 + 1, CountX - 1);
            int y1 = Math.Min(y0 + 1, CountY - 1);
            return new BillinearInterpolants
            {
                cell00 = new Point(x0, y0),
                cell01 = new Point(x1, y0),
                cell10 = new Point(x0, y1),
                cell11 = new Point(x1, y1),
                fX = Math.Clamp(gx - x0, 0f, 1f),
                fY = Math.Clamp(gy - y0, 0f, 1f)
            };
        }

        public void Dispose()
        {
            Data.Dispose();
        }
    }
}
