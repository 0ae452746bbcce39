/*
 * Turns a distance map into a unit direction per cell that points downhill. Interior cells use an
 * upwind difference that counts only neighbours lower than the centre. Where that gives no slope,
 * the cell points toward its lowest of eight neighbours. Border cells are then overwritten with
 * directions pointing back into the grid.
 */
using Unity.Burst;
using Unity.Mathematics;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using DORBEDEX.Structures;
using DORBEDEX;

[BurstCompile]
public struct FillGradientMapJob : IJob
{
    [ReadOnly]
    public NativeSpatialGrid<float> DistanceMap;
    [WriteOnly]
    public NativeSpatialGrid<Vector2> GradientMap;

    public void Execute()
    {
        for (int x = 1; x < DistanceMap.CountX - 1; x++)
            for (int y = 1; y < DistanceMap.CountY - 1; y++)
            {
                float c = DistanceMap[x, y];
                float u = DistanceMap[x, y + 1];
                float d = DistanceMap[x, y - 1];
                float l = DistanceMap[x - 1, y];
                float r = DistanceMap[x + 1, y];
                // Each term counts only a lower neighbour: c=5, l=3, r=6 gives dx = 2 - 0 = 2, and
                // the negation below turns that into a leftward direction toward the lower cell.
                float dx = math.max(0, c - l) - math.max(0, c - r);
                float dy = math.max(0, c - d) - math.max(0, c - u);
                float len = math.sqrt(dx * dx + dy * dy);

                // len is zero when no straight neighbour is lower than the centre.
                if (len != 0)
                {
                    GradientMap[x, y] = -new Vector2(dx / len, dy / len);
                }
                else
                {
                    //get smallest surrounding
                    int smallesIndex = 0;
                    float smallest = float.MaxValue;
                    for (int i = 0; i < 8; i++)
                    {
                        Point offset = GetOffset(i);
                        float v = DistanceMap[x + offset.x, y + offset.y];
                        if (v < smallest)
                        {
                            smallest = v;
                            smallesIndex = i;
                        }
                    }
                    // Diagonal offsets are normalised, so (1,1) becomes about (0.707, 0.707). Ties
                    // keep the first offset in order, so a flat neighbourhood points along +x.
                    GradientMap[x, y] = new Vector2(GetOffset(smallesIndex).x, GetOffset(smallesIndex).y).normalized;
                }
            }

        //fill sides with calculated direction inside
        for (int x = 0; x < DistanceMap.CountX; x++)
            GradientMap[x, 0] = Vector2.up;
        for (int x = 0; x < DistanceMap.CountX; x++)
            GradientMap[x, DistanceMap.CountY - 1] = Vector2.down;
        for (int y = 0; y < DistanceMap.CountY; y++)
            GradientMap[0, y] = Vector2.right;
        for (int y = 0; y < DistanceMap.CountY; y++)
            GradientMap[DistanceMap.CountX - 1, y] = Vector2.left;
    }

    /// <summary>
    /// Offsets 0 to 3 are straight and 4 to 7 diagonal; any other index gives (0,0).
    /// </summary>
    public Point GetOffset(int i)
    {
        switch (i)
        {
            case 0: return new Point() { x = 1, y = 0 };
            case 1: return new Point() { x = -1, y = 0 };
            case 2: return new Point() { x = 0, y = 1 };
            case 3: return new Point() { x = 0, y = -1 };
            case 4: return new Point() { x = 1, y = 1 };
            case 5: return new Point() { x = 1, y = -1 };
            case 6: return new Point() { x = -1, y = 1 };
            case 7: return new Point() { x = -1, y = -1 };
            default: return new Point() { x = 0, y = 0 };
        }
    }
}
