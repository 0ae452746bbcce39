/*
 * Decides for each candidate polygon, one per job index, whether it overlaps the query polygon,
 * writing 1 or 0 into Intersections. Candidate points are packed back to back with a start index
 * each, and each polygon is closed by wrapping its last point to its first. A candidate counts as
 * overlapping if all its vertices lie in the query, if all query vertices lie in it, or if any
 * pair of their edges intersects.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public struct QueryPolygonJob : IJobParallelFor
{
    [ReadOnly] public NativeArray<Vector2> QueryPolygon;
    [ReadOnly] public NativeArray<Vector2> OtherPolygonsPoints;
    [ReadOnly] public NativeArray<int> OtherPolygonsStartIndex;

    public NativeArray<int> Intersections;

    public void Execute(int index)
    {
        // Fast path - Contains
        int start = OtherPolygonsStartIndex[index];
        // The last candidate ends at the end of the points array; every other ends at the next
        // start index.
        int end = index == OtherPolygonsStartIndex.Length - 1 ? OtherPolygonsPoints.Length : OtherPolygonsStartIndex[index + 1];
        bool overlaping = true;
        for (int i = start; i < end; i++)
        {
            if (!NativePolygonHelper.Contains(QueryPolygon, OtherPolygonsPoints[i]))
            {
                overlaping = false;
                break;
            }
        }
        if (overlaping)
        {
            Intersections[index] = 1; return;
        }


        // Fast path inverted - Contained
        overlaping = true;
        for (int i = 0; i < QueryPolygon.Length; i++)
        {
            if (!NativePolygonHelper.Contains(OtherPolygonsPoints, start, end - start, QueryPolygon[i]))
            {
                overlaping = false;
                break;
            }
        }
        if (overlaping)
        {
            Intersections[index] = 1; return;
        }

        for (int i = 0; i < QueryPolygon.Length; i++)
        {
            for (int j = 0; j < (end - start); j++)
            {
                // Set to 0 before each edge-pair test and to 1 on the first pair that intersects,
                // which ends the job for this candidate.
                Intersections[index] = 0;
                // Slow path - Intersection

                if (NativePolygonHelper.IntersectSegements(
                    QueryPolygon[i], QueryPolygon[(i + 1) % QueryPolygon.Length],
                    OtherPolygonsPoints[start + j], OtherPolygonsPoints[start + (j + 1) % (end - start)])
                )
                {
                    Intersections[index] = 1; return;
                }
            }
        }
    }
}
