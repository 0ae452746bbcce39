/*
 * Builds the straight path a lift is planned on. CreateControlCurve samples the segment from entry
 * to exit into a SampledCurve. CreateConstraints then reads that curve's ends and length to pin
 * the path height to the unmodified terrain at both stations.
 */
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Curves;
using UnityEngine;

public static class LiftPathUtils
{
    public static SampledCurve CreateControlCurve(LiftBuildParameters parameters, float stepDistance)
    {
        var path = parameters.ExitPosition - parameters.EntryPosition;
        var pathMag = path.magnitude;
        // Adding 2 keeps both endpoints and keeps sample spacing at or below stepDistance: a
        // 10-unit path with step 3 gives 3 + 2 = 5 samples at t = 0, 0.25, 0.5, 0.75 and 1, spaced
        // 2.5 apart.
        var count = (int) (pathMag / stepDistance) + 2;

        var samples = new CurveSamplePoint[count];

        for (var i = 0; i < count; ++i)
        {
            var t = i / (float) (count - 1);
            samples[i].Position = Vector2.Lerp(parameters.EntryPosition, parameters.ExitPosition, t);
            samples[i].Direction = path / pathMag;
            samples[i].Time = t;
            samples[i].Distance = t * pathMag;
        }

        return new SampledCurve(samples);
    }

    public static void CreateConstraints(IterationBuffer<PathConstraint> constraints, SampledCurve controlCurve)
    {
        // Clearing first puts the two appended constraints at indices 0 and 1, which the writes
        // below address directly.
        constraints.Clear();

        var fadeDistance = 40.0f;

        //Start constraint
        constraints.Append();

        // Each end constraint covers the first or last 3 units of curve length and holds the
        // terrain height at that end with zero gradient.
        constraints.Items[0].DistanceStart = 0;
        constraints.Items[0].DistanceEnd = 3;
        constraints.Items[0].Height = World.UnmodifiedTerrain.Project(controlCurve.Samples[0].Position).y;
        constraints.Items[0].Gradient = 0;
        constraints.Items[0].FadeDistance = fadeDistance;

        //End constraint
        constraints.Append();

        constraints.Items[1].DistanceStart = controlCurve.Length - 3;
        constraints.Items[1].DistanceEnd = controlCurve.Length;
        constraints.Items[1].Height = World.UnmodifiedTerrain.Project(controlCurve.Samples[controlCurve.Samples.Length - 1].Position).y;
        constraints.Items[1].Gradient = 0;
        constraints.Items[1].FadeDistance = fadeDistance;
    }
}
