/*
 * Builds and refines a path's elevation profile and its 2D outline. Raw heights come from
 * projecting curve samples or cross-section borders onto the terrain, are copied into
 * position-and-direction entries, pulled toward PathConstraint heights by curve distance, then
 * smoothed along the curve where constraints are weak. Each of those three elevation steps
 * recomputes per-sample directions from neighbouring positions. The steps expect elevation entry i
 * to match control-curve sample i and clear the caller's buffers before refilling them.
 * BuildPolygon turns the cross-section borders into one closed outline.
 */
using DORBEDEX;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;
using DORBEDEX.Unity.Geometry.Curves;
using System;
using System.Collections.Generic;
using UnityEngine;
using DORBEDEX.Structures;
using System.Linq;

public static class PathUtils
{
    /// <summary>
    /// Entry i becomes the terrain projection of curve sample i.
    /// </summary>
    public static void BuildRawElevation(IterationBuffer<Vector3> rawElevationBuffer, SampledCurve controlCurve, float width, ITerrainService terrainService)
    {
        rawElevationBuffer.Clear();
        for (int i = 0; i < controlCurve.Samples.Length; i++)
        {
            rawElevationBuffer.Append();
            rawElevationBuffer.Items[i] = terrainService.Project(controlCurve.Samples[i].Position);
        }

    }
    /// <summary>
    /// For each cross section, samples the terrain at five points evenly spaced from the left to
    /// the right border and sets the height halfway between the lowest sample and the samples'
    /// mean.
    /// </summary>
    public static void BuildRawElevation(IterationBuffer<Vector3> rawElevationBuffer, IterationBuffer<PositionAndBorders2D> pathBuffer, ITerrainService terrainService)
    {
        // Samples per side
        int samples = 5;
        float[] sampledHeights = new float[samples];
        rawElevationBuffer.Clear();
        for (int i = 0; i < pathBuffer.Count; i++)
        {
            float minSampleHeight = float.MaxValue;
            // Generate the samples left to right
            for (int j = 0; j < samples; j++)
            {
                // Evenly distributed sample points from left to right 0, 0.25, 0.5, 0.75, 1 (5 Samples)
                float t = (float)j / (float)(samples - 1);
                Vector2 p = Vector2.Lerp(pathBuffer.Items[i].LeftBorder, pathBuffer.Items[i].RightBorder, t);
                sampledHeights[j] = terrainService.Project(p).y;
                minSampleHeight = Math.Min(minSampleHeight, sampledHeights[j]);
            }
            // Calculate the new midpoint as the deviation from the lowest point - The lowest point is assumed to be correct so the average point naturally falls on the terrain. Ie. 0.0 is low Area -> Average is close to Low Area -> -0.1 offset will be negligable where 1.0 is obst    ructed area -> Avg is high -> 0.9 offset will apply significant correction
            float avgSampleHeightDeviation = 0f;
            for (int j = 0; j < samples; j++)
            {
                avgSampleHeightDeviation += (sampledHeights[j] - minSampleHeight) / samples;
            }
            // Example: heights 10, 10, 10, 12, 14 give minimum 10 and mean excess (0+0+0+2+4)/5 =
            // 1.2, so the height is 10 + 0.6 = 10.6, and a raised side lifts the path only partly.
            float newHeight = minSampleHeight + avgSampleHeightDeviation * 0.5f;

            rawElevationBuffer.Append();
            // The 2D centre's x and y become the world x and z, with the computed height as y.
            rawElevationBuffer.Items[i] = new Vector3(pathBuffer.Items[i].Center.x, newHeight, pathBuffer.Items[i].Center.y);
        }
    }

    /// <summary>
    /// Copies raw positions, then sets each direction to the normalised step between neighbours,
    /// central inside and one-sided at both ends; at least two entries are needed because the first
    /// entry reads the second.
    /// </summary>
    public static void BuildElevationAndDirectionFromRaw(IterationBuffer<PositionAndDirection3D> elevationBuffer, IterationBuffer<Vector3> rawElevation)
    {
        elevationBuffer.Clear();
        // Transfer raw Buffer to output Buffer
        for (int i = 0; i < rawElevation.Count; i++)
        {
            elevationBuffer.Append();
            elevationBuffer.Items[i].Position = rawElevation.Items[i];
        }

        // Compute direction field
        for (int i = 0; i < elevationBuffer.Count; i++)
        {
            Vector3 forward = Vector3.zero;
            if (i == 0)
            {
                forward = elevationBuffer.Items[i + 1].Position - elevationBuffer.Items[i].Position;
            }
            else if (i == elevationBuffer.Count - 1)
            {
                forward = elevationBuffer.Items[i].Position - elevationBuffer.Items[i - 1].Position;
            }
            else
            {
                forward = elevationBuffer.Items[i + 1].Position - elevationBuffer.Items[i - 1].Position;
            }
            elevationBuffer.Items[i].Direction = Vector3.Normalize(forward);
        }
    }

    /// <summary>
    /// The outline runs back along the left borders and then forward along the right ones; with
    /// three sections the order is L2, L1, L0, R0, R1, R2, and the polygon closes from R2 to L2.
    /// </summary>
    public static Polygon BuildPolygon(IterationBuffer<PositionAndBorders2D> pathBuffer)
    {
        List<Vector2> polygonVertices = new List<Vector2>();
        for (int i = 0; i < pathBuffer.Count; i++)
        {
            polygonVertices.Add(pathBuffer.Items[i].LeftBorder);
        }
        polygonVertices.Reverse();
        for (int i = 0; i < pathBuffer.Count; i++)
        {
            polygonVertices.Add(pathBuffer.Items[i].RightBorder);
        }

        return new Polygon(polygonVertices);
    }

    /// <summary>
    /// For each curve sample, blends its height toward a weighted average of constraint target
    /// heights, weighting each constraint by Unit.FadeOutOutside over its range and fade width at
    /// the sample's distance, and stores the blend factor per sample for SmoothAdjustedElevation.
    /// </summary>
    public static void AddConstraintToElevation(SampledCurve controlCurve, IterationBuffer<PositionAndDirection3D> elevationBuffer, IterationBuffer<float> constraintStrength, IterationBuffer<PathConstraint> constraints)
    {
        var samples = controlCurve.Samples;
        constraintStrength.Clear();
        for (int i = 0; i < samples.Length; i++)
        {
            float d = samples[i].Distance;

            float weightSum = 0;
            float heightFieldSum = 0;
            float totalConstraintStrength = 0;

            for (int j = 0; j < constraints.Count; j++)
            {
                var constraint = constraints.Items[j];
                float weight = Unit.FadeOutOutside(constraint.DistanceStart, constraint.DistanceEnd, constraint.FadeDistance, d);
                float clampedDistance = 0f;
                // clampedDistance is the signed distance beyond the nearer end of the range and 0
                // inside it, so the target continues as a slope: with range 10 to 20, height 5 and
                // gradient 0.1, d = 25 gives 5 - 0.5 = 4.5 and d = 5 gives 5.5.
                if (d < constraint.DistanceStart)
                {
                    clampedDistance = d - constraint.DistanceStart;
                }
                if (d > constraint.DistanceEnd)
                {
                    clampedDistance = d - constraint.DistanceEnd;
                }
                weightSum += weight;
                heightFieldSum += weight * (constraint.Height - constraint.Gradient * clampedDistance);
                // Each weight adds its share of the remaining strength: weights 0.5 and 0.5 give
                // 0.5 and then 0.75.
                totalConstraintStrength += (1f - totalConstraintStrength) * weight;
            }

            // With zero total weight the division result is replaced by 0 just below.
            float height = heightFieldSum / weightSum;
            if (weightSum == 0)
            {
                height = 0f;
            }
            // A power of 1 leaves the strength unchanged, so the blend factor equals the combined
            // strength.
            float power = 1f;
            float p = Unit.Power(totalConstraintStrength, power);
            var elevation = elevationBuffer.Items[i].Position;
            elevation.y = Unit.Lerp(elevation.y, height, p);

            elevationBuffer.Items[i].Position = elevation;

            constraintStrength.Append();
            constraintStrength.Items[i] = p;

        }
        // Recompute direction
        for (int i = 0; i < elevationBuffer.Count; i++)
        {
            Vector3 forward = Vector3.zero;
            if (i == 0)
            {
                forward = elevationBuffer.Items[i + 1].Position - elevationBuffer.Items[i].Position;
            }
            else if (i == elevationBuffer.Count - 1)
            {
                forward = elevationBuffer.Items[i].Position - elevationBuffer.Items[i - 1].Position;
            }
            else
            {
                forward = elevationBuffer.Items[i + 1].Position - elevationBuffer.Items[i - 1].Position;
            }
            elevationBuffer.Items[i].Direction = Vector3.Normalize(forward);
        }
    }

    /// <summary>
    /// Replaces each height with a distance-weighted average of nearby samples, kept back where
    /// constraint strength is high and blended in by an end factor taken from Unit.FadeOutInside
    /// over the curve's length.
    /// </summary>
    public static void SmoothAdjustedElevation(SampledCurve controlCurve, IterationBuffer<PositionAndDirection3D> elevationBuffer, IterationBuffer<float> constraintStrength, float smoothDistance)
    {
        int kernelSize = 10;
        float endFadeDistance = 25f;
        // Blur the points around the constraint line to smooth the line down into the terrain again
        for (int i = 0; i < elevationBuffer.Count; i++)
        {
            float weightSum = 0;
            float heightSum = 0;

            // The window covers i-10 to i+9, clipped at the buffer ends; each neighbour weighs 1
            // minus SmoothStep of its curve distance from sample i over smoothDistance, so farther
            // samples count less.
            for (int j = -kernelSize; j < kernelSize; j++)
            {
                if (i + j >= 0 && i + j <= elevationBuffer.Count - 1)
                {
                    float distance = Mathf.Abs(controlCurve.Samples[i].Distance - controlCurve.Samples[i + j].Distance);
                    float weight = 1 - Unit.SmoothStep(0, smoothDistance, distance);
                    weightSum += weight;
                    heightSum += weight * elevationBuffer.Items[i + j].Position.y;
                }
            }

            float height = heightSum / weightSum;
            // Mask by input constraint
            height = Unit.Lerp(elevationBuffer.Items[i].Position.y, height, 1 - constraintStrength.Items[i]);

            // Interpolate out from edges of road - On dock areas height map influences paths too much...
            float endConstaint = Unit.FadeOutInside(0f, controlCurve.Length, endFadeDistance, controlCurve.Samples[i].Distance);

            var pos = elevationBuffer.Items[i].Position;
            pos.y = Unit.Lerp(pos.y, height, endConstaint);

            // Heights are overwritten in place, so later samples average over the already adjusted
            // heights of earlier neighbours.
            elevationBuffer.Items[i].Position = pos;
        }

        // Recompute direction
        for (int i = 0; i < elevationBuffer.Count; i++)
        {
            Vector3 forward = Vector3.zero;
            if (i == 0)
            {
                forward = elevationBuffer.Items[i + 1].Position - elevationBuffer.Items[i].Position;
            }
            else if (i == elevationBuffer.Count - 1)
            {
                forward = elevationBuffer.Items[i].Position - elevationBuffer.Items[i - 1].Position;
            }
            else
            {
                forward = elevationBuffer.Items[i + 1].Position - elevationBuffer.Items[i - 1].Position;
            }
            elevationBuffer.Items[i].Direction = Vector3.Normalize(forward);
        }
    }
}
