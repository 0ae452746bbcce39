/*
 * Keeps a list of influence sources and rebuilds the inherited half-precision grid from them on
 * demand. Recompute resets every cell to DefaultValue, hands copies of the source data to
 * RasterInfluenceLineJob, waits for the job, then clamps the result. Adding or removing a source
 * does not change the grid until Recompute runs.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using DORBEDEX.Structures;
using UnityEngine;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity;
using Unity.Jobs;
using Unity.Collections;
using Unity.Burst;
using DORBEDEX;

/// <summary>
/// Grid heat map of dynamic objects
/// </summary>
public class ListInfluenceMap : BaseInfluenceMap
{
    public const float DecayDistance = 525f;
        
    /// <summary>
    /// Clamped with [MinValue, MaxValue]. If [MinValue, MaxValue] is not enough, consider switching the type of the grid.
    /// </summary>
    public float MinValue = half.MinValue;
    public float MaxValue = half.MaxValue;
    /// <summary>
    /// Every cell starts from this value before any source is added; it is cast to half, so it is
    /// rounded to half precision.
    /// </summary>
    public float DefaultValue;

    private List<InfluenceSource> m_sources;

    public ListInfluenceMap(Bounds2D bounds, int resolution) : base(bounds, resolution)
    {
        m_sources = new List<InfluenceSource>();
    }

    public void AddSource(InfluenceSource source)
    {
        m_sources.Add(source);
    }

    public void RemoveSource(InfluenceSource source)
    {
        m_sources.SwapRemove(source);
    }

    /// <summary>
    /// Only use when quantity has been modified.
    /// </summary>
    public void MarkSourceChanged(InfluenceSource source)
    {
    }

    public void Clear()
    {
        m_sources.Clear();
        // Recomputing with no sources leaves every cell at DefaultValue, clamped to [MinValue,
        // MaxValue].
        Recompute();
    }

    /// <summary>
    /// Recalculate all sources using a job
    /// </summary>
    public void Recompute()
    {


        for (int i = 0; i < Grid.Data.Length; i++)
        {
            Grid.Data[i] = (half)DefaultValue;
        }

        var handle = new JobHandle();
        handle = RasterAllJob(handle);
        // Complete blocks until the job has written the grid; the clamp loop below reads the same
        // grid, so it must not run any earlier.
        handle.Complete();

        for (int i = 0; i < Grid.Data.Length; i++)
        {
            // Clamping runs after rasterizing because source contributions add up with no bound; a
            // cell that overflowed to infinity comes back as MaxValue.
            Grid.Data[i] = (half)math.clamp((float)Grid.Data[i], MinValue, MaxValue);
        }
    }

    /// <summary>
    /// Raster all sources after dependsOn
    /// </summary>
    private JobHandle RasterAllJob(JobHandle dependsOn)
    {
        // These TempJob arrays are freed by the job's DeallocateOnJobCompletion fields, so
        // ownership passes to the job once it is scheduled and this method never disposes them.
        var startPositions = new NativeArray<Vector2>(m_sources.Count, Allocator.TempJob);
        var endPositions = new NativeArray<Vector2>(m_sources.Count, Allocator.TempJob);
        var radius = new NativeArray<float>(m_sources.Count, Allocator.TempJob);
        var values = new NativeArray<float>(m_sources.Count, Allocator.TempJob);

        // The job cannot read the managed list, so each source is copied into four parallel
        // arrays; index i in every array belongs to m_sources[i].
        for (int i = 0; i < startPositions.Length; ++i)
        {
            startPositions[i] = m_sources[i].StartPosition;
            endPositions[i] = m_sources[i].EndPosition;
            radius[i] = m_sources[i].Radius;
            values[i] = m_sources[i].Value;
        }

        var rasterLineJob = new RasterInfluenceLineJob();
        rasterLineJob.Grid = Grid;
        rasterLineJob.StartPosition = startPositions;
        rasterLineJob.EndPosition = endPositions;
        rasterLineJob.Radius = radius;
        rasterLineJob.Value = values;

        return rasterLineJob.Schedule(dependsOn);
    }

}
