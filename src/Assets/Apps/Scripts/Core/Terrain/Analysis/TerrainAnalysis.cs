/*
 * Works on SpatialGrid points in three ways: a bounded flood fill from one cell, splitting all
 * cells that pass a predicate into 4-connected regions, and tracing each region's border cells in
 * walking order. ComputeManyPerimeter finds each region and passes it to ComputePerimeter.
 * ComputePerimeter selects the border cells and walks them using Step and HasPointInDirection,
 * which share one eight-direction numbering. ComputePerimeterIterable keeps its progress in the
 * static DebugPerimeterState.
 */
using DORBEDEX;
using DORBEDEX.Structures;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class TerrainAnalysis
{
    public static DebugBufferData DebugBuffer;

    public class DebugBufferData
    {
        public List<Point> Points = new List<Point>();
    }

    public static ComputePerimeterState DebugPerimeterState;

    /// <summary>
    /// Progress of ComputePerimeterIterable. The static field must be assigned and InputPoints
    /// filled before the first call, because the method dereferences it directly.
    /// </summary>
    public class ComputePerimeterState
    {
        public List<Point> InputPoints = new List<Point>();
        public List<Point> PerimeterPoints;
        public List<Point> OrdererPoints;
        public Point CurrentPoint;
        public Point CandidatePoint;
        public Point NextPoint;
        public int CurrentDirection;
    }

    /// <summary>
    /// Breadth-first search from sourcePoint over 4-neighbours, collecting the points that pass
    /// match. Only matching points are expanded, so a failing source returns an empty list.
    /// Expansion stays within Manhattan distance 4 of the source, a diamond of at most 41 cells.
    /// </summary>
    public static List<Point> FindConnectedPoint<T>(SpatialGrid<T> data, Point sourcePoint, Predicate<Point> match)
    {
        List<Point> connectedPoints = new List<Point>();
        HashSet<Point> explorationCandidates = new HashSet<Point>();
        Queue<Point> explorationQueue = new Queue<Point>();

        // Cap on dequeues: the loop stops after 5001 iterations even if the queue is not empty.
        int iterationLimit = 5000;


        explorationQueue.Enqueue(sourcePoint);
        explorationCandidates.Add(sourcePoint);

        while (explorationQueue.Count > 0)
        {
            Point currentPoint = explorationQueue.Dequeue();
            explorationCandidates.Add(currentPoint);

            if (match(currentPoint))
            {
                connectedPoints.Add(currentPoint);

                foreach (Point point in data.GetNeighbours4(currentPoint))
                {
                    // Example: from source (10,10), (13,11) is at distance 4 and is kept, while
                    // (13,12) at distance 5 is skipped.
                    if (Mathf.Abs(sourcePoint.x - point.x) + Mathf.Abs(sourcePoint.y - point.y) > 4)
                        continue;
                    if (!explorationCandidates.Contains(point))
                    {
                        explorationCandidates.Add(point);
                        explorationQueue.Enqueue(point);
                    }
                }
            }

            if (iterationLimit-- == 0)
                break;
        }

        return connectedPoints;
    }

    public static void ComputePerimeterIterable()
    {

        // Setup runs only while PerimeterPoints is null, so only the first call builds these
        // lists.
        if (DebugPerimeterState.PerimeterPoints == null)
        {
            DebugPerimeterState.PerimeterPoints = new List<Point>();

            foreach (Point point in DebugPerimeterState.InputPoints)
            {
                int nbNeighbours = 0;
                if (DebugPerimeterState.InputPoints.Contains(new Point(point.x, point.y + 1)))
                    nbNeighbours++;
                if (DebugPerimeterState.InputPoints.Contains(new Point(point.x, point.y - 1)))
                    nbNeighbours++;
                if (DebugPerimeterState.InputPoints.Contains(new Point(point.x - 1, point.y)))
                    nbNeighbours++;
                if (DebugPerimeterState.InputPoints.Contains(new Point(point.x + 1, point.y)))
                    nbNeighbours++;

                // A cell counts here only if it has at most two of its four neighbours, so a cell
                // on a straight edge with three neighbours is left out.
                if (nbNeighbours <= 2)
                    DebugPerimeterState.PerimeterPoints.Add(point);
            }

            DebugPerimeterState.OrdererPoints = new List<Point>();
            DebugPerimeterState.CurrentPoint = DebugPerimeterState.PerimeterPoints.FirstOrDefault();
        }
    }

    /// <summary>
    /// Lazy iterator: each enumeration step finds one more region and yields its traced border, so
    /// no work happens until the result is enumerated.
    /// </summary>
    public static IEnumerable<List<Point>> ComputeManyPerimeter<T>(SpatialGrid<T> grid, Predicate<T> predicate)
    {
        List<Point> points = grid.Indices.Where(p => predicate(grid[p])).ToList();

        HashSet<Point> connectedSet = new HashSet<Point>();
        HashSet<Point> openPoints = new HashSet<Point>();
        // closedPoints is never cleared, so a cell claimed by one region is never revisited by a
        // later one.
        HashSet<Point> closedPoints = new HashSet<Point>();

        while (points.Count > 0)
        {
            connectedSet.Clear();
            openPoints.Clear();
            openPoints.Add(points.First());

            while (openPoints.Count > 0)
            {
                // Takes whichever element the set enumerates last. Set order is unspecified, so
                // the visit order may vary, but the collected region does not.
                Point open = openPoints.Last();

                connectedSet.Add(open);
                closedPoints.Add(open);
                openPoints.Remove(open);

                foreach (Point point in grid.GetNeighbours4(open))
                {
                    if (predicate(grid[point]) && !closedPoints.Contains(point))
                    {
                        openPoints.Add(point);
                    }
                }
            }

            // Removing the region from points makes the next outer pass start from a cell no
            // region has claimed yet.
            foreach (Point point in connectedSet)
            {
                points.SwapRemove(point);
            }

            yield return ComputePerimeter(connectedSet.ToList());
        }
    }

    /// <summary>
    /// Candidates are cells with fewer than four 4-neighbours in the region. A walk from the first
    /// candidate then appends each unvisited candidate that Step reaches. An empty input throws at
    /// candidates.First(). Contains on a List makes the neighbour counting quadratic in region
    /// size.
    /// </summary>
    public static List<Point> ComputePerimeter(List<Point> connectedPoints)
    {
        HashSet<Point> candidates = new HashSet<Point>();

        foreach (Point point in connectedPoints)
        {
            int nbNeighbours = 0;
            if (connectedPoints.Contains(new Point(point.x, point.y + 1)))
                nbNeighbours++;
            if (connectedPoints.Contains(new Point(point.x, point.y - 1)))
                nbNeighbours++;
            if (connectedPoints.Contains(new Point(point.x - 1, point.y)))
                nbNeighbours++;
            if (connectedPoints.Contains(new Point(point.x + 1, point.y)))
                nbNeighbours++;

            if (nbNeighbours < 4)
                candidates.Add(point);
        }

        List<Point> result = new List<Point>(candidates.Count);
        Point start = candidates.First();
        Point previous = start;

        // Directions run clockwise from top-left: 0 TL, 1 T, 2 TR, 3 R, 4 BR, 5 B, 6 BL, 7 L,
        // matching the arrays in Step and HasPointInDirection. An isolated start keeps 0.
        int startDirection = 0;

        for (int i = 0; i < 8; i++)
        {
            if (HasPointInDirection(previous, connectedPoints, i))
            {
                startDirection = i;
                break;
            }
        }

        // Scans counter-clockwise from startDirection. minDir ends one past the farthest empty
        // direction found and can be negative.
        int minDir = 0;
        for (int i = 1; i < 8; i++)
        {
            if (!HasPointInDirection(previous, connectedPoints, startDirection - i))
                minDir = startDirection - i + 1;
        }

        // Example: a start with only a right neighbour gives startDirection 3. All seven scanned
        // directions are empty, so minDir is 3-7+1 = -3 and currentDirection is 0, and Step sweeps
        // from bottom (5) and finds right on the sixth try. The lowest possible value is -3, which
        // keeps Step's modulo non-negative.
        int currentDirection = minDir + 4 - 1;

        // Bounded by the candidate count. Step never returns a cell already listed, so each
        // candidate is added at most once.
        for (int i = 0; i < candidates.Count; i++)
        {
            result.Add(previous);

            Step(previous, result, candidates, currentDirection, out Point point, out int newDirection);

            // -1 means no unvisited candidate touches the current cell, so the walk ends even if
            // candidates remain.
            if (newDirection == -1)
                return result;

            previous = point;
            currentDirection = newDirection;
        }
        return result;
    }

    /// <summary>
    /// Sweeps the eight neighbours clockwise, starting one position past the direction pointing
    /// back to the previous cell. For example, arriving in direction 3 (right) starts the sweep at
    /// (3+5)%8 = 0, top-left. A match must be a candidate not yet in exploredPoints; if there is
    /// none, nextDirection is -1 and to is the default Point.
    /// </summary>
    public static void Step(Point from, List<Point> exploredPoints, HashSet<Point> candidates, int currentDirection, out Point to, out int nextDirection)
    {
        Point[] directions = new Point[8]
        {
            new Point(from.x - 1, from.y + 1), // Top Left
            new Point(from.x, from.y + 1), // Top
            new Point(from.x + 1, from.y + 1), // Top Right
            new Point(from.x + 1, from.y), // Right
            new Point(from.x + 1, from.y - 1), // Bottom Right
            new Point(from.x, from.y - 1), // Bottom
            new Point(from.x - 1, from.y - 1), // Bottom Left
            new Point(from.x - 1, from.y), // Left
        };

        for (int i = 0; i < 8; i++)
        {
            int newDirection = (currentDirection + 4 + 1 + i) % 8;
            if (candidates.Contains(directions[newDirection]) && !exploredPoints.Contains(directions[newDirection]))
            {
                nextDirection = newDirection;
                to = directions[nextDirection];
                Debug.Log("Next direction: " + i);
                return;
            }
        }
        nextDirection = -1;
        to = default;
    }

    /// <summary>
    /// Adding 8 before the modulo accepts directions down to -8, as produced by startDirection - i
    /// in ComputePerimeter.
    /// </summary>
    public static bool HasPointInDirection(Point from, List<Point> candidates, int direction)
    {
        Point[] directions = new Point[8]
        {
            new Point(from.x - 1, from.y + 1), // Top Left
            new Point(from.x, from.y + 1), // Top
            new Point(from.x + 1, from.y + 1), // Top Right
            new Point(from.x + 1, from.y), // Right
            new Point(from.x + 1, from.y - 1), // Bottom Right
            new Point(from.x, from.y - 1), // Bottom
            new Point(from.x - 1, from.y - 1), // Bottom Left
            new Point(from.x - 1, from.y), // Left
        };

        if (candidates.Contains(directions[(direction + 8) % 8]))
            return true;
        return false;
    }
}
