/*
 * Burst jobs that rasterize terrain modifiers onto a chunk of sample positions and resolve them
 * into final heights. The modifiers are flat polygons, gradients, paths and rectangular zones.
 * Each raster job adds to three per-sample accumulators in NativeChunkOutput: weighted height,
 * weight sum and blend coverage. A chunk is reset with ResetChunkOutput_Job, then any number of
 * raster jobs run, then FinalizeChunkOutput_Job divides height by weight, lerps from the original
 * height by coverage and sums the absolute change into DeltaAcc. GetPathSegmentsInBounds_Job
 * prefilters segments for RasterPathOnChunk_Job. The Native*Data structs copy managed modifiers;
 * those holding NativeArrays allocate them with Allocator.Persistent and need Dispose.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using System;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using static Unity.Mathematics.math;

namespace TerrainModification
{
    /// <summary>
    /// Zeroes the three accumulators for every sample. The loop length comes from BlendAccBuffer,
    /// so the other two buffers must be at least as long. FinalHeight and DeltaAcc are not cleared
    /// here.
    /// </summary>
    [BurstCompile]
    public struct ResetChunkOutput_Job : IJob
    {
        public NativeChunkOutput ChunkOutput;

        public void Execute()
        {
            for (int i = 0; i < ChunkOutput.BlendAccBuffer.Length; i++)
            {
                    ChunkOutput.BlendAccBuffer[i] = 0;
                    ChunkOutput.HeighAccBuffer[i] = 0;
                    ChunkOutput.WeightAccBuffer[i] = 0;
            }
        }
    }

    /// <summary>
    /// Turns the accumulators into heights. The weighted mean is HeighAccBuffer over
    /// WeightAccBuffer; when the weight sum is 0, OriginalHeights replaces the mean so no division
    /// by zero happens. For example, height sum 30 over weight 2 gives 15; with TerrainScaling 50
    /// that is 0.3, and from original 0.2 with coverage 0.5 the result is 0.25.
    /// </summary>
    [BurstCompile]
    public struct FinalizeChunkOutput_Job : IJob
    {
        [ReadOnly]
        public NativeArray<float> OriginalHeights;
        public NativeChunkOutput ChunkOutput;

        public float TerrainScaling;

        public void Execute()
        {
            for (int i = 0; i < ChunkOutput.BlendAccBuffer.Length; i++)
            {
                    var newHeight = ChunkOutput.WeightAccBuffer[i] == 0 ? OriginalHeights[i] 
                        : ChunkOutput.HeighAccBuffer[i] / ChunkOutput.WeightAccBuffer[i];

                    ChunkOutput.FinalHeight[i] = Unit.Lerp(OriginalHeights[i], 
                        newHeight / TerrainScaling, ChunkOutput.BlendAccBuffer[i]);

                    // DeltaAcc[0] sums the absolute change over all samples and adds onto whatever
                    // value it already held.
                    ChunkOutput.DeltaAcc[0] += abs(ChunkOutput.FinalHeight[i] - OriginalHeights[i]);

            }
        }
    }

    /// <summary>
    /// Fills PathIndices with i - 1 for each segment from point i - 1 to point i whose horizontal
    /// box, grown through Extends by the larger endpoint width, intersects Bounds. The list is
    /// cleared first. A path with fewer than two points yields an empty list.
    /// </summary>
    [BurstCompile]
    public struct GetPathSegmentsInBounds_Job : IJob
    {
        [ReadOnly]
        public NativePathData PathData;
        public Bounds2D Bounds;

        public NativeList<int> PathIndices;

        void IJob.Execute()
        {
            PathIndices.Clear();

            for (int i = 1; i < PathData.Positions3D.Length; i++)
            {
                float maxWidth = Mathf.Max(PathData.Widths[i-1], PathData.Widths[i]);
                Vector2 p1 = PathData.Positions3D[i-1].ToHorizontal();
                Vector2 p2 = PathData.Positions3D[i].ToHorizontal();
                
                var segmentBounds = new Bounds2D(new Vector2(Mathf.Min(p1.x, p2.x), Mathf.Min(p1.y, p2.y)),
                    new Vector2(Mathf.Max(p1.x, p2.x), Mathf.Max(p1.y, p2.y)));
                    
                segmentBounds.Extends(maxWidth);

                if (segmentBounds.Intersects(Bounds))
                    PathIndices.Add(i - 1);
            }
        }
    }

    /// <summary>
    /// Samples inside the polygon keep borderDistance 0. Outside, the blend is 1 minus SmoothStep
    /// of the border distance over [0, FadeDistance]. The height is written through BlendHeightTest
    /// with a weight chosen by inside/outside and AbsoluteHeight.
    /// </summary>
    [BurstCompile]
    public struct RasterFlatPolygonOnChunk_Job : IJob
    {
        [ReadOnly]
        public NativeArray<Vector2> ChunkWorldPositions;

        [ReadOnly]
        public NativePolygonData PolygonData;

        public NativeChunkOutput ChunkOutput;

        public void Execute()
        {
            for (int i = 0; i < ChunkWorldPositions.Length; i++)
            {
                bool isInside = DORBEDEX.Unity.Geometry.Polygon.NativePolygonHelper.Contains(PolygonData.Polygon, ChunkWorldPositions[i]);
                float borderDistance = 0;
                if (!isInside)
                {
                    borderDistance = DORBEDEX.Unity.Geometry.Polygon.NativePolygonHelper.DistanceToBorder(PolygonData.Polygon, ChunkWorldPositions[i]);
                }
                float blend = 1 - Unit.SmoothStep(0, PolygonData.FadeDistance, borderDistance);

                // Despite the names, the 10000 and 10 apply when AbsoluteHeight is 1. Inside
                // samples weigh 10000 (absolute) or 1, and outside samples weigh blend times 10 or
                // 1. The 10000 lets an absolute polygon's height dominate the weighted mean
                // against smaller weights.
                float FadeMultiplierWhenNotAbsolute = PolygonData.AbsoluteHeight == 1 ? 10000 : 1;
                float fadeMultiplierWhenAbsolute = PolygonData.AbsoluteHeight == 1 ? 10 : 1;
                var fadinghHeight = isInside ? FadeMultiplierWhenNotAbsolute : fadeMultiplierWhenAbsolute * blend;
                NativeChunkOutput.BlendHeightTest(ChunkOutput, i, PolygonData.Height, fadinghHeight, blend);
            }
        }
    }

    /// <summary>
    /// Projects each sample onto Direction (d) and its left perpendicular (b). The weight is the
    /// product of a sideways falloff beyond Width over FadeDistance and a lengthwise falloff beyond
    /// FlatLength over BlendLength; the lengthwise factor is forced to 0 behind BasePosition. The
    /// accumulation matches BlendHeight with weight 1 and blend factor weight.
    /// </summary>
    [BurstCompile]
    public struct RasterGradientOnChunk_Job : IJob
    {
        [ReadOnly]
        public NativeArray<Vector2> ChunkWorldPositions;

        [ReadOnly]
        public NativeGradientData Gradient;

        public NativeChunkOutput ChunkOutput;

        public void Execute()
        {
            Vector2 binormal = Gradient.Direction.OrthogonalLeft();

            for (int i = 0; i < ChunkWorldPositions.Length; i++)
            {
                Vector2 v = (ChunkWorldPositions[i] - Gradient.BasePosition);
                float d = Vector2.Dot(v, Gradient.Direction);
                float b = Vector2.Dot(v, binormal);

                float heighWeightFactor = 1 - Unit.SmoothStep(Gradient.Width,
                    Gradient.Width + Gradient.FadeDistance, abs(b));

                float heightWeightFactor = 1 - Unit.SmoothStep(Gradient.FlatLength, 
                    Gradient.FlatLength + Gradient.BlendLength, d);

                if (d < 0)
                {
                    heightWeightFactor = 0;
                }
                
                float weight = heighWeightFactor * heightWeightFactor;
                // Squaring sharpens the falloff, e.g. 0.5 * 0.8 = 0.4 becomes 0.16.
                weight = pow(weight, 2);

                ChunkOutput.WeightAccBuffer[i] += weight;
                ChunkOutput.HeighAccBuffer[i] += weight * Gradient.Height;
                // Coverage combines as 1 - (1 - a)(1 - b). For example, 0.5 with weight 0.4
                // becomes 0.5 + 0.5 * 0.4 = 0.7, and it stays at or below 1 while weights stay
                // within [0, 1].
                ChunkOutput.BlendAccBuffer[i] += (1 - ChunkOutput.BlendAccBuffer[i]) * weight;
            }
        }
    }

    /// <summary>
    /// For each sample, finds the nearest point on the segments listed in PathIndices, then
    /// interpolates that point's 3D position and width. Exact endpoints go to the start or end cap
    /// writers; everything else goes to PointOnPath2. PathIndices must come from
    /// GetPathSegmentsInBounds_Job for the same PathData. With no listed segments the job writes
    /// nothing.
    /// </summary>
    [BurstCompile]
    public struct RasterPathOnChunk_Job : IJob
    {
        [ReadOnly]
        public NativeArray<Vector2> ChunkWorldPositions;

        [ReadOnly]
        public NativeList<int> PathIndices;

        [ReadOnly]
        public NativePathData PathData;

        public NativeChunkOutput ChunkOutput;

        public void Execute()
        {
            if (PathIndices.Length == 0)
                return;

            for (int pointIndex = 0; pointIndex < ChunkWorldPositions.Length; pointIndex++)
            {
                var interp = GetClosestOnSegments(ChunkWorldPositions[pointIndex], PathData.Positions3D, PathIndices);
                int i1 = interp.I1;
                int i2 = interp.I2;
                float k = interp.K;

                if (i1 != -1 && i2 != -1)
                {
                    Vector3 pathPoint3D = Vector3.Lerp(PathData.Positions3D[i1], PathData.Positions3D[i2], k);
                    float pathWidth = Unit.Lerp(PathData.Widths[i1], PathData.Widths[i2], k);
                    Vector2 pathPoint2D = pathPoint3D.ToHorizontal();
                    float distance = Vector2.Distance(pathPoint2D, ChunkWorldPositions[pointIndex]);
                    // fade is used only by the two cap writers; PointOnPath2 derives its own
                    // blend.
                    float fade = 1 - Unit.SmoothStep(pathWidth, pathWidth + PathData.FadeDistance, distance);

                    // k of exactly 0 on segment 0, or exactly 1 on the last segment, means the
                    // nearest path point is the first or last path point.
                    if (i1 == 0 && k == 0)
                    {
                        PointPathStart(pointIndex, pathPoint2D, fade);
                    }
                    else if (i2 == PathData.Positions3D.Length - 1 && k == 1)
                    {
                        PointOnPathEnd(pointIndex, pathPoint2D, fade);
                    }
                    else
                    {
                        PointOnPath2(pointIndex, pathPoint3D, distance, pathWidth, 0.4f);
                    }
                }
            }
        }

        /// <summary>
        /// Extends the last segment beyond the path end. Height is the end point's y plus the
        /// sample's offset along the normalized segment's horizontal part, times the segment's y
        /// component. For example, a direction with horizontal part 0.6 and y 0.8, and a sample 10
        /// units further along it, adds 4.8. Weight 0.1 * blend keeps caps light against other
        /// writers.
        /// </summary>
        void PointOnPathEnd(int pointIndex, Vector2 pathPoint2D, float blend)
        {
            Vector3 pathVector3D = PathData.Positions3D[PathData.Positions3D.Length - 1] - PathData.Positions3D[PathData.Positions3D.Length - 2];
            pathVector3D.Normalize();
            Vector2 horizontal = pathVector3D.ToHorizontal();
            float terrainSlope = pathVector3D.y;

            Vector2 delta = ChunkWorldPositions[pointIndex] - pathPoint2D;
            float proj = Vector2.Dot(horizontal, -delta);
            float height = PathData.Positions3D[PathData.Positions3D.Length - 1].y - proj * terrainSlope;

            NativeChunkOutput.BlendHeightTest(ChunkOutput, pointIndex, height, 0.1f * blend, blend);
        }

        /// <summary>
        /// Same extrapolation as PointOnPathEnd, using the first segment and the first point's
        /// height.
        /// </summary>
        void PointPathStart(int pointIndex, Vector2 pathPoint2D, float blend)
        {
            Vector3 pathVector3D = PathData.Positions3D[1] - PathData.Positions3D[0];
            pathVector3D.Normalize();
            Vector2 horizontal = pathVector3D.ToHorizontal();
            float terrainSlope = pathVector3D.y;

            Vector2 delta = ChunkWorldPositions[pointIndex] - pathPoint2D;
            float proj = Vector2.Dot(horizontal, -delta);
            float height = PathData.Positions3D[0].y - proj * terrainSlope;

            NativeChunkOutput.BlendHeightTest(ChunkOutput, pointIndex, height, 0.1f * blend, blend);
        }

        void PointOnPath(int pointIndex, Vector3 pathPoint, float blend)
        {
            float height = pathPoint.y;

            NativeChunkOutput.BlendHeightTest(ChunkOutput, pointIndex, height, 1, blend);
        }

        /// <summary>
        /// Beyond pathWidth, adds the path point's height with blend fading over FadeDistance and
        /// weight 0.1 * blend. Within the width, it adds the path height with blend factor 1.
        /// </summary>
        void PointOnPath2(int pointIndex, Vector3 pathPoint, float distance, float pathWidth, float borderWidth)
        {
            var baseHeigthVariationWeight = 0.1f;
            if (distance > pathWidth)
            {
                var blend = 1 - Unit.SmoothStep(pathWidth, pathWidth + PathData.FadeDistance, distance);
                var height = pathPoint.y;
                NativeChunkOutput.BlendHeightTest(ChunkOutput, pointIndex, height, baseHeigthVariationWeight * blend, blend);
                return;
            }

            var m_MaxDepressionHeight = 1.2f;
            var fadingFactor = Unit.MapClamped(pathWidth - borderWidth, pathWidth, 1f, 0f, distance);
            float height2 = Unit.Lerp(pathPoint.y, pathPoint.y - m_MaxDepressionHeight, fadingFactor);
            height2 = pathPoint.y;
            var blend2 = 1 - Unit.SmoothStep(0, pathWidth, distance);
            var heightBlendingFactor = 3;
            // Blend factor 1 sets this sample's coverage to 1. The weight 0.1 + 3 * blend2 is at
            // most 3.1, reached where blend2 is 1, and falls toward 0.1 at the width edge.
            NativeChunkOutput.BlendHeightTest(ChunkOutput, pointIndex, height2, baseHeigthVariationWeight + blend2 * heightBlendingFactor, 1);
        }

        /// <summary>
        /// Result of the nearest-segment search: I1 and I2 are the segment's point indices and K
        /// the fraction along it. When no segment was tested, I1 is -1 and I2 is 0.
        /// </summary>
        private struct Interpolants
        {
            public int I1;
            public int I2;
            public float K;
        }

        /// <summary>
        /// Tests only the listed segments, in the horizontal plane, and keeps the one whose
        /// projected point is closest. The strict comparison keeps the earlier segment on ties.
        /// </summary>
        static Interpolants GetClosestOnSegments(Vector2 position, NativeArray<Vector3> points, NativeArray<int> segmentIndices)
        {
            float minDistSqr = float.MaxValue;
            int indexOfClosestSegmentStart = -1;
            float closestSegmentAlpha = 0;
            for (int si = 0; si < segmentIndices.Length; si++)
            {
                int ii = segmentIndices[si];
                Vector2 p1 = points[ii].ToHorizontal();
                Vector2 p2 = points[ii + 1].ToHorizontal();
                float k = Math2D.ProjectPointSegmentGetInterpolator(position, p1, p2);
                Vector2 projected = p1 + k * (p2 - p1);
                float distSqr = (projected - position).sqrMagnitude;

                if (distSqr < minDistSqr)
                {
                    closestSegmentAlpha = k;
                    indexOfClosestSegmentStart = ii;
                    minDistSqr = distSqr;
                }
            }
            return new Interpolants()
            {
                I1 = indexOfClosestSegmentStart,
                I2 = indexOfClosestSegmentStart + 1,
                K = closestSegmentAlpha,
            };
        }
    }

    /// <summary>
    /// Rasterizes a rectangle Length long along Direction and Width wide across it, centered on
    /// Center. The weight fades over FadeDistance with distance from the rectangle. Non-absolute
    /// zones write through BlendHeightTest; absolute zones use BlendHeight.
    /// </summary>
    [BurstCompile]
    public struct RasterZoneOnChunk_Job : IJob
    {
        [ReadOnly]
        public NativeArray<Vector2> ChunkWorldPositions;

        [ReadOnly]
        public NativeZoneData Zone;

        public NativeChunkOutput ChunkOutput;

        public void Execute()
        {
            Vector2 binormal = Zone.Direction.OrthogonalLeft();

            if (!Zone.AbsoluteHeight)
            {
                for (int i = 0; i < ChunkWorldPositions.Length; i++)
                {
                    Vector2 v = (ChunkWorldPositions[i] - Zone.Center);

                    // Subtracting 20% of the smaller side keeps full weight that far outside the
                    // rectangle. For example, a 10 by 40 zone keeps it up to 2 units past its
                    // edge.
                    float borderWidthFadeFactor = Mathf.Min(Zone.Width, Zone.Length) * 0.2f;
                    // Per axis, the excess of |projection| over the half size, floored at 0; the
                    // vector's length is the distance to the rectangle. For example, half sizes 20
                    // and 5 with projections 24 and 8 give (4, 3), so distance 5.
                    float d = Vector2.Max(new Vector2(Mathf.Abs(Vector2.Dot(v, Zone.Direction)) - Zone.Length * 0.5f,
                        Mathf.Abs(Vector2.Dot(v, binormal)) - Zone.Width * 0.5f), Vector2.zero).magnitude - borderWidthFadeFactor;
                    float weight = 1 - Unit.SmoothStep(0, Zone.FadeDistance, d);
                    weight = min(weight, 2);

                    // Inside, the weight passed goes from 1 at Center shifted by Offset to 0.1 at
                    // maxdistance through MapClamped. maxdistance is the distance from that origin
                    // to the corner at (-Length/2, -Width/2). For example, L 40, W 10 and no
                    // offset give about 20.6.
                    Vector2 origin = Zone.Center + Zone.Direction * Zone.Offset.x + binormal * Zone.Offset.y;
                    float distance = (ChunkWorldPositions[i] - origin).magnitude;

                    float xShift = 0.5f * Zone.Length + Zone.Offset.x;
                    float yShift = 0.5f * Zone.Width + Zone.Offset.y;

                    float maxdistance = Mathf.Sqrt(xShift * xShift + yShift * yShift);

                    float fadingHeight = Unit.MapClamped(0, maxdistance, 1f, 0.1f, distance);
                    // In the fade ring (weight below 1) the height weight becomes 0.1 * weight, so
                    // the ring contributes little height.
                    if(weight < 1)
                    {
                        fadingHeight = 0.1f * weight;
                    }

                    NativeChunkOutput.BlendHeightTest(ChunkOutput, i, Zone.Height, fadingHeight, weight);
                }
            }
            else
            {
                // Absolute zones skip the 20% enlargement. They weigh 100 where the weight is 1
                // and 0.1 * weight in the ring, and write through BlendHeight.
                for (int i = 0; i < ChunkWorldPositions.Length; i++)
                {
                    Vector2 v = (ChunkWorldPositions[i] - Zone.Center);

                    float d = Vector2.Max(new Vector2(Mathf.Abs(Vector2.Dot(v, Zone.Direction)) - Zone.Length * 0.5f,
                        Mathf.Abs(Vector2.Dot(v, binormal)) - Zone.Width * 0.5f), Vector2.zero).magnitude;
                    float weight = 1 - Unit.SmoothStep(0, Zone.FadeDistance, d);
                    weight = min(weight, 2);
                    float renderHeight = 100;
                    if (weight < 1)
                    {
                        renderHeight = 0.1f * weight;
                    }
                    NativeChunkOutput.BlendHeight(ChunkOutput, i, Zone.Height, renderHeight, weight);
                }
            }
        }
    }

    /// <summary>
    /// Plain copy of a gradient modifier for jobs; it owns no native memory, so Dispose has nothing
    /// to release.
    /// </summary>
    public struct NativeGradientData
    {
        public float Height;
        public Vector2 BasePosition;
        public Vector2 Direction;
        public float Width;
        public float FlatLength;
        public float BlendLength;
        public float FadeDistance;

        public void Dispose()
        {
        }

        public static NativeGradientData FromGradient(TerrainModificationGradient gradient)
        {
            return new NativeGradientData()
            {
                BasePosition = gradient.BasePosition,
                Direction = gradient.Direction,
                Width = gradient.Width,
                FlatLength = gradient.FlatLength,
                BlendLength = gradient.BlendLength,
                Height = gradient.Height,
                FadeDistance = gradient.FadeDistance,
            };
        }
    }

    /// <summary>
    /// Copies path points and widths into persistent NativeArrays owned by this struct, which
    /// Dispose releases. Jobs index Widths with position indices, so Widths must be at least as
    /// long as Positions3D.
    /// </summary>
    public struct NativePathData
    {
        public Bounds2D Bounds;
        public NativeArray<Vector3> Positions3D;
        public NativeArray<float> Widths;
        public float FadeDistance;

        public void Dispose()
        {
            Positions3D.Dispose();
            Widths.Dispose();
        }

        public static NativePathData FromPath(TerrainModificationPath path)
        {
            NativePathData nativePath = new NativePathData();
            nativePath.Bounds = path.Bounds;
            nativePath.FadeDistance = path.FadeDistance;
            nativePath.Positions3D = new NativeArray<Vector3>(path.Positions.Count, Allocator.Persistent);
            nativePath.Widths = new NativeArray<float>(path.Width.Count, Allocator.Persistent);
            for (int i = 0; i < nativePath.Positions3D.Length; i++)
            {
                nativePath.Positions3D[i] = path.Positions.Items[i];
            }
            for (int i = 0; i < nativePath.Widths.Length; i++)
            {
                nativePath.Widths[i] = path.Width.Items[i];
            }

            return nativePath;
        }
    }

    /// <summary>
    /// Polygon is a persistent copy of the points that Dispose releases. AbsoluteHeight is stored
    /// as 1 or 0 and read by comparing with 1.
    /// </summary>
    public struct NativePolygonData
    {
        public Bounds2D Bounds;
        public NativeArray<Vector2> Polygon;
        public float Height;
        public float FadeDistance;
        public int AbsoluteHeight;

        public void Dispose()
        {
            Polygon.Dispose();
        }

        public static NativePolygonData FromPolygon(TerrainModificationPolygon polygonModifier)
        {
            return new NativePolygonData()
            {
                Bounds = polygonModifier.Polygon.Bounds,
                Polygon = new NativeArray<Vector2>(polygonModifier.Polygon.Points, Allocator.Persistent),
                Height = polygonModifier.Height,
                FadeDistance = polygonModifier.FadeDistance,
                AbsoluteHeight = (polygonModifier.AbsoluteHeight ? 1 : 0),
            };
        }
    }

    /// <summary>
    /// Plain copy of a zone modifier; it holds no native memory.
    /// </summary>
    public struct NativeZoneData
    {
        public Bounds2D Bounds;
        public Vector2 Center;
        public Vector2 Direction;
        public Vector2 Offset;
        public float Width;
        public float Length;
        public float Height;
        public bool AbsoluteHeight;
        public float FadeDistance;

        public void Dispose()
        {
        }

        public static NativeZoneData FromZone(TerrainModificationZone zone)
        {
            return new NativeZoneData()
            {
                Bounds = zone.Bounds,
                Center = zone.Center,
                Direction = zone.Direction,
                Offset = zone.Offset,
                Height = zone.Height,
                Width = zone.Width,
                Length = zone.Length,
                AbsoluteHeight = zone.AbsoluteHeight,
                FadeDistance = zone.FadeDistance,
            };
        }
    }

    /// <summary>
    /// Per-sample accumulators indexed like ChunkWorldPositions. DeltaAcc[0] holds the chunk's
    /// total change. The struct holds NativeArray handles, so passing it by value to the static
    /// helpers still writes the shared buffers.
    /// </summary>
    public struct NativeChunkOutput
    {
        public NativeArray<float> HeighAccBuffer;
        public NativeArray<float> WeightAccBuffer;
        public NativeArray<float> BlendAccBuffer;
        public NativeArray<float> FinalHeight;
        public NativeArray<float> DeltaAcc;

        /// <summary>
        /// Adds height weighted by weight * blendFactor and folds blendFactor into coverage. For
        /// example, height 10, weight 2 and blend 0.5 add 1 to the weight sum and 10 to the height
        /// sum, and coverage 0.2 becomes 0.6.
        /// </summary>
        public static void BlendHeight(NativeChunkOutput chunk, int index, float height, float weight, float blendFactor)
        {
            chunk.WeightAccBuffer[index] += weight * blendFactor;
            chunk.HeighAccBuffer[index] += weight * blendFactor * height;
            chunk.BlendAccBuffer[index] += (1 - chunk.BlendAccBuffer[index]) * blendFactor;
        }

        /// <summary>
        /// Gives the same accumulated results as BlendHeight.
        /// </summary>
        public static void BlendHeightTest(NativeChunkOutput chunk, int index, float height, float weight, float blendFactor)
        {
            chunk.WeightAccBuffer[index] += weight * blendFactor;
            chunk.HeighAccBuffer[index] += weight * blendFactor * height;
            chunk.BlendAccBuffer[index] += (1 - chunk.BlendAccBuffer[index]) * blendFactor;
            if(chunk.BlendAccBuffer[index] > blendFactor)
            {
                chunk.BlendAccBuffer[index] = chunk.BlendAccBuffer[index];
            }
        }
    }
}
