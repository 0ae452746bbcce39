/*
 * Chooses tower positions along a sampled terrain profile and reads cable anchor matrices from a
 * lift model. PlaceTowers starts from the first and last samples and repeatedly asks
 * BestDouglasPeuckerIndice whether splitting a span at one interior sample lowers its cost. That
 * cost is the sum of HeightCost, GradientCost and TowerDistanceCost, each scored by ConstraintCost
 * against the template's construction constraints. terrainPositions needs at least two samples.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DORBEDEX.Unity;
using UnityEngine;
using DORBEDEX;
using Shapes;

public static class LiftBuildingUtils
{
    /// <summary>
    /// Expresses each cable point's transform in obj's local space: the inverse of obj's
    /// local-to-world matrix cancels obj's own placement, leaving only the child's offset from obj.
    /// </summary>
    public static CablePointMatrices GetCablePointMatrices(GameObject obj)
    {
        CablePointMatrices matrices = new CablePointMatrices();

        GameObject leftCablePoint = obj.transform.FindRecursive("LeftCablePoint");
        Matrix4x4 leftIn = obj.transform.localToWorldMatrix.inverse * leftCablePoint.transform.localToWorldMatrix;
        matrices.LeftCablePointMatrix = leftIn;

        GameObject rightCablePoint = obj.transform.FindRecursive("RightCablePoint");
        Matrix4x4 rightIn = obj.transform.localToWorldMatrix.inverse * rightCablePoint.transform.localToWorldMatrix;
        matrices.RightCablePointMatrix = rightIn;

        return matrices;
    }

    public static void PlaceTowers(LiftTemplateAsset template, List<Vector3> terrainPositions, List<int> towerIndices, List<int> indiceBuffer)
    {
        //Douglas-Peucker algorithm
        //https://en.wikipedia.org/wiki/Ramer%E2%80%93Douglas%E2%80%93Peucker_algorithm

        indiceBuffer.Add(0);
        indiceBuffer.Add(terrainPositions.Count - 1);

        towerIndices.Add(0);
        towerIndices.Add(terrainPositions.Count - 1);

        // The check passes for a = 500 down to 0, so at most 501 passes run even if splits keep
        // improving.
        int a = 500;
        bool hasReachedLowestCost = false;
        while (!hasReachedLowestCost)
        {
            if (a-- < 0) break;

            hasReachedLowestCost = true;
            // Rebuilding towerIndices from a snapshot inserts at most one index between each pair
            // of neighbours per pass, and keeps the list in ascending order.
            indiceBuffer.Clear();
            indiceBuffer.AddRange(towerIndices);
            towerIndices.Clear();

            towerIndices.Add(indiceBuffer[0]);
            for (int i = 1; i < indiceBuffer.Count; i++)
            {
                // A result of -1 means no interior sample makes this span cheaper to split than to
                // leave whole.
                var t = BestDouglasPeuckerIndice(template, terrainPositions, indiceBuffer[i - 1], indiceBuffer[i]);

                var bestIndice = t.bestIndice;
                if (bestIndice != -1)
                {
                    towerIndices.Add(bestIndice);
                    hasReachedLowestCost = false;
                }
                towerIndices.Add(indiceBuffer[i]);

            }
        }


        // Debug drawing only: this marks each interior tower, skipping the first and last indices
        // at the station ends.
        var l = Core.Debug["Lift/Tower placement"].Renderer;
        for (int i = 1; i < towerIndices.Count-1; i++)
        {
            l.Parameters.LineColor = Color.black;
            l.Parameters.SurfaceColor = ColorPalette.MediumBlue;
            l.Parameters.SurfaceColor.a = 0.5f;

            l.Cylinder(terrainPositions[towerIndices[i]], 12f, 2.5f);
        }
    }

    /// <summary>
    /// Compares each interior split against the cost of the unsplit span. Because the comparison is
    /// strict, ties and spans with no interior sample (end = start + 1) return -1.
    /// </summary>
    private static (int bestIndice, float bestCost) BestDouglasPeuckerIndice(LiftTemplateAsset template, List<Vector3> terrainPositions, int start, int end)
    {
        var initialConstraint = 0f + HeightCost(template.ConstructionConstraints, terrainPositions, start, end) + GradientCost(template.ConstructionConstraints, terrainPositions, start, end) + TowerDistanceCost(template.ConstructionConstraints, terrainPositions, start, end);

        int bestIndice = -1;
        float bestCost = initialConstraint;
        for (int i = start + 1; i <= end - 1; i++)
        {
            var totalcost = 0f;
            totalcost += HeightCost(template.ConstructionConstraints, terrainPositions, start, i);
            totalcost += HeightCost(template.ConstructionConstraints, terrainPositions, i, end);

            totalcost += GradientCost(template.ConstructionConstraints, terrainPositions, start, i);
            totalcost += GradientCost(template.ConstructionConstraints, terrainPositions, i, end);

            totalcost += TowerDistanceCost(template.ConstructionConstraints, terrainPositions, start, i);
            totalcost += TowerDistanceCost(template.ConstructionConstraints, terrainPositions, i, end);

            if (totalcost < bestCost)
            {
                bestIndice = i;
                bestCost = totalcost;
            }
        }

        return (bestIndice, bestCost);
    }

    private static float TowerDistanceCost(LiftConstructionConstraints constraints, List<Vector3> terrainPositions, int start, int end)
    {
        float horizontalDistance = Math3D.HorizontalDistance(terrainPositions[start], terrainPositions[end]);
        return ConstraintCost(constraints.TowerDistanceConstraint, horizontalDistance);
    }
    /// <summary>
    /// The slope's sign picks the constraint, and the signed slope is passed, so
    /// NegativeSlopeConstraint sees negative degrees; a flat span costs 0.
    /// </summary>
    private static float GradientCost(LiftConstructionConstraints constraints, List<Vector3> terrainPositions, int start, int end)
    {
        float slope = Math3D.SlopeAngleDegree(terrainPositions[start], terrainPositions[end]);
        float cost = 0f;
        if (slope > 0f)
            cost += ConstraintCost(constraints.PositiveSlopeConstraint, slope);
        if (slope < 0f)
            cost += ConstraintCost(constraints.NegativeSlopeConstraint, slope);
        return cost;
    }
    
    /// <summary>
    /// For every sample from start to end inclusive, compares terrain height with the straight line
    /// between the endpoint heights, and keeps the worst single cost rather than a sum.
    /// </summary>
    private static float HeightCost(LiftConstructionConstraints constraints, List<Vector3> terrainPositions, int start, int end)
    {
        float costMax = 0f;
        for (int i = start; i <= end; i++)
        {
            float percent = Unit.MapFrom(start, end, i);
            float tangent = terrainPositions[start].y + percent * (terrainPositions[end].y - terrainPositions[start].y);
            float curHeight = terrainPositions[i].y;
            // A positive diff means the line is above the terrain here and is scored with
            // ElevationTooHighConstraint; a negative diff keeps its sign for
            // ElevationTooLowConstraint.
            float diff = tangent - curHeight;

            if (diff > 0)
                costMax = System.Math.Max(costMax, ConstraintCost(constraints.ElevationTooHighConstraint, diff));
            if (diff < 0)
                costMax = System.Math.Max(costMax, ConstraintCost(constraints.ElevationTooLowConstraint, diff));
        }
        return costMax;
    }

    /// <summary>
    /// Cost is zero inside [MinBest, MaxBest] and grows with the square of the distance outside it,
    /// measured in AdmissibleDistance units. Example: MinBest 10, MaxBest 20, AdmissibleDistance 5,
    /// CostFactor 2 and value 30 give diff 10, (10/5)^2 = 4, cost 8.
    /// </summary>
    public static float ConstraintCost(ConstraintValues c, float value)
    {
        float diff = 0f;
        if (value < c.MinBest)
            diff = c.MinBest - value;
        else if (value > c.MaxBest)
            diff = value - c.MaxBest;

        // float.Epsilon keeps the divisor nonzero, so an in-range value with AdmissibleDistance 0
        // gives 0 rather than NaN.
        return c.CostFactor * (float)Math.Pow(diff / (c.AdmissibleDistance + float.Epsilon), 2);

    }

}
