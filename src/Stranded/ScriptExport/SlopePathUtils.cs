/*
 * Helpers that fill a slope's iteration buffers. BuildPath turns sampled centre points and
 * per-point widths into centre and border positions. CreateConstraints collects the height
 * constraints that tie the slope's elevation to flat areas it crosses and to other slopes it
 * shares nodes with.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using UnityEngine;

public static class SlopePathUtils
{
	public static void BuildPath(IterationBuffer<PositionAndBorders2D> pathBuffer, SlopePathGeometry pathGeometry, SampledCurve pathPoints, float width)
	{
		pathBuffer.Clear();
		CurveSamplePoint[] samples = pathPoints.Samples;

		// The loop counts CenterCurvePoints but reads samples and both width lists at the same
		// index, so each needs at least that many entries.
		for (int i = 0; i < pathGeometry.CenterCurvePoints.Count; i++)
		{
			Vector2 left = VectorHelper.OrthogonalLeft(samples[i].Direction);
			// After Clear, each Append adds the slot that index i then addresses.
			pathBuffer.Append();
			pathBuffer.Items[i].Center = samples[i].Position;
			pathBuffer.Items[i].LeftBorder = samples[i].Position + left * pathGeometry.LeftWidth[i];
			pathBuffer.Items[i].RightBorder = samples[i].Position - left * pathGeometry.RightWidth[i];
		}
	}

	public static void CreateConstraints(IterationBuffer<PathConstraint> constraints, Slope slope)
	{
		constraints.Clear();

		float areaFadeDistance = 5f;
		float nodeFadeDistance = 50f;

		foreach (SlopeNavigationSection section in slope.SlopeNavigationSections)
		{
			// A section that starts and ends in the same non-null area group becomes one flat
			// constraint over its whole distance range. Its height is the terrain under the
			// midpoint of entry and exit, and it fades over 5.
			if (section.EntryNode.AreaGroup == section.ExitNode.AreaGroup && section.EntryNode.AreaGroup != null)
			{
				CurveSamplePoint entry = slope.ControlCurve.GetClosestPoint(section.EntryNode.Position);
				CurveSamplePoint exit = slope.ControlCurve.GetClosestPoint(section.ExitNode.Position);

				int index = constraints.Append();
				constraints.Items[index].DistanceStart = entry.Distance;
				constraints.Items[index].DistanceEnd = exit.Distance;
				constraints.Items[index].Height = World.Terrain.Project(0.5f * entry.Position + 0.5f * exit.Position).y;
				constraints.Items[index].Gradient = 0f;
				constraints.Items[index].FadeDistance = areaFadeDistance;
			}
		}

		foreach (NavigationPathNode node in slope.NavigationPath.Nodes)
		{
			CurveSamplePoint closest = slope.ControlCurve.GetClosestPoint(node.Position);

			// A node touching an area group pins the slope to the terrain height at that single
			// distance, fading over 50.
			if (node.ConnectedAreaGroup != null)
			{
				int index = constraints.Append();
				constraints.Items[index].DistanceStart = closest.Distance;
				constraints.Items[index].DistanceEnd = closest.Distance;
				constraints.Items[index].Height = World.Terrain.Project(closest.Position).y;
				constraints.Items[index].Gradient = 0f;
				constraints.Items[index].FadeDistance = nodeFadeDistance;
			}
			else
			{
				foreach (Slope other in Game.ResortService.Slopes)
				{
					// Otherwise the node takes height and gradient from each other slope sharing
					// it, interpolated from that slope's AdjustedElevation at the closest curve
					// time. The gradient is the negated vertical direction, so descent gives a
					// positive value, and each sharing slope adds one constraint.
					if (other != slope && other.NavigationPath.Nodes.Contains(node))
					{
						CurveSamplePoint otherClosest = other.ControlCurve.GetClosestPoint(node.Position);
						var interpolation = other.ControlCurve.GetInterpolationIndicesAndFractionAtTime(otherClosest.Time);
						int startIndex = interpolation.Item1;
						int endIndex = interpolation.Item2;
						float fraction = interpolation.Item3;

						Vector3 position = Vector3.Lerp(other.GeometryData.AdjustedElevation.Items[startIndex].Position, other.GeometryData.AdjustedElevation.Items[endIndex].Position, fraction);
						float gradient = -Vector3.Lerp(other.GeometryData.AdjustedElevation.Items[startIndex].Direction, other.GeometryData.AdjustedElevation.Items[endIndex].Direction, fraction).y;

						int index = constraints.Append();
						constraints.Items[index].DistanceStart = closest.Distance;
						constraints.Items[index].DistanceEnd = closest.Distance;
						constraints.Items[index].Height = position.y;
						constraints.Items[index].Gradient = gradient;
						constraints.Items[index].FadeDistance = nodeFadeDistance;
					}
				}
			}
		}
	}
}
