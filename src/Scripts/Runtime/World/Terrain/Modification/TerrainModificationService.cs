/*
 * Rebuilds changed areas of the runtime heightmap from terrain modifiers using Unity jobs. The
 * terrain is split into fixed-size chunks, and each chunk gets native buffers built once from the
 * original terrain data. DirtyTerrain marks the chunks touched by a widened bounds. ModifyTerrain
 * then schedules one serial job chain per dirty chunk: it resets the chunk output, rasterises
 * every intersecting path, zone, gradient and polygon into it, and finalises the heights. Finished
 * chunks are copied out, smoothed and written into the target terrain, then the dirty list is
 * emptied. End disposes the native chunk data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

public class TerrainModificationService
{
    readonly TerrainData                          m_originalTerrain;
    /// <summary>
    /// Indices into the chunk lists that wait for the next ModifyTerrain. The list never holds
    /// duplicates.
    /// </summary>
    readonly List<int>                            m_dirtyChunks;
    readonly List<TerrainModificationWorkChunk>   m_chunks;
    /// <summary>
    /// Native chunk data stored at the same index as its managed chunk in m_chunks.
    /// </summary>
    readonly IterationBuffer<TerrainModification.NativeChunk> m_nativeChunks;
    /// <summary>
    /// Chunks whose last rebuild recorded a positive DeltaAcc. DebugLastWork reads this list.
    /// </summary>
    readonly TerrainInvalidationResult            m_terrainInvalidationResult;

    public TerrainModificationService(TerrainData originalTerrain)
    {
        m_originalTerrain = originalTerrain;

        m_terrainInvalidationResult = new();
        m_dirtyChunks = new();
        m_chunks      = new();
        m_nativeChunks = new();

        TerrainModificationUitls.CreateChunks(m_originalTerrain, m_chunks);

        for (int i = 0; i < m_chunks.Count; i++)
        {
            // Append runs before slot i is written, so native and managed chunk indices line up.
            m_nativeChunks.Append();
            m_nativeChunks.Items[i] = TerrainModification.NativeChunk.FromChunk(m_chunks[i], m_originalTerrain);
        }
    }

    public void End()
    {
        foreach (var chunk in m_nativeChunks)
        {
            chunk.Dispose();
        }
    }

    public void DirtyTerrain(Bounds2D bounds)
    {
        // Widens the area by 15 world units on each side before collecting chunks, so chunks near
        // the edge of a modifier are rebuilt too.
        bounds.Extends(15.0f);
        CollectChunksInBound(bounds);
    }

    void CollectChunksInBound(Bounds2D bound)
    {
        // Both corners are turned into heightmap sample coordinates and divided by the chunk size.
        // Chunk 0 starts at offset zero, so its counts equal the full chunk size whenever the
        // heightmap is at least that large. Example: with 32-sample chunks, samples 40 to 100 on x
        // give chunk columns 1 to 3.
        var range_start = TerrainDataUtils.CoordinatesAtWorldPosition(m_originalTerrain, bound.Min);
        var range_start_x = range_start.x;
        var range_start_y = range_start.y;

        var range_end = TerrainDataUtils.CoordinatesAtWorldPosition(m_originalTerrain, bound.Max);
        var range_end_x = range_end.x;
        var range_end_y = range_end.y;

        var cui = range_start_x / m_chunks[0].CountX;
        var cuj = range_start_y / m_chunks[0].CountY;
        
        var cvi = range_end_x / m_chunks[0].CountX;
        var cvj = range_end_y / m_chunks[0].CountY;

        for (int i  = cui; i <= cvi; i++)
        {
            for (int j = cuj; j <= cvj; j++)
            {
                // The linear index follows the order in which chunks were created, with x as the
                // outer loop.
                var chunkIndex = TerrainModificationUitls.ChunkAtCoords(m_originalTerrain.heightmapResolution, i, j);
                // The linear search keeps each chunk listed once, even when several modifiers
                // overlap it.
                if (!m_dirtyChunks.Contains(chunkIndex))
                {
                    m_dirtyChunks.Add(chunkIndex);
                }
            }
        }
    }

    public void ModifyTerrain(HeightmapData target, params TerrainModifierContainer[] modifierContainers)
    {
        // Nothing is scheduled or written when no chunk was dirtied since the last call.
        if (m_dirtyChunks.Count == 0) return;

        if (Core.Debug["TerrainModification"].Renderer.Enabled)
        {
            foreach (var index in m_dirtyChunks)
            {
                var chunk = m_chunks[index];
                Core.Debug["TerrainModification"].Renderer.RectangleXZ(World.Terrain.Project(chunk.Bounds.Center()), chunk.Bounds.Size.x, chunk.Bounds.Size.y);
            }
        }

        // One handle per dirty chunk, in the same order as m_dirtyChunks, so the handles and
        // copiedChunks share indices.
        var chunkJobHandles = new NativeArray<JobHandle>(m_dirtyChunks.Count, Allocator.TempJob);

        for (int i_dChunk = 0; i_dChunk < m_dirtyChunks.Count; i_dChunk++)
        {
            var i_chunk     = m_dirtyChunks[i_dChunk];
            var chunk       = m_chunks[i_chunk];
            var nativeChunk = m_nativeChunks.Items[i_chunk];
            
            var chunkBound  = chunk.Bounds;
            // Modifiers are tested against the chunk widened by the same 15 units used when
            // dirtying.
            chunkBound.Extends(15.0f);

            var resetOutputJob = new TerrainModification.ResetChunkOutput_Job()
            {
                ChunkOutput = m_nativeChunks.Items[i_chunk].Output
            };

            // Every job for this chunk is chained after the previous one because they all write
            // the same chunk output. Containers are handled in argument order, and within each
            // container paths come first, then zones, gradients and polygons.
            var lastHandle = resetOutputJob.Schedule();

            foreach (var container in modifierContainers)
            {
                for (int i_path = 0; i_path < container.PathsNative.Count; i_path++)
                {
                    if (container.Paths[i_path].Bounds.Intersects(chunkBound))
                    {
                        // Path segments are gathered within 10 units plus the path's fade distance
                        // around the chunk, so a path whose fade reaches in from outside still
                        // affects it.
                        lastHandle = StartChunkPathJob(lastHandle, nativeChunk, container.PathsNative[i_path], 10.0f + container.PathsNative[i_path].FadeDistance);
                    }
                }

                for (int i_zone = 0; i_zone < container.ZonesNative.Count; i_zone++)
                {
                    if (container.Zones[i_zone].Bounds.Intersects(chunkBound))
                    {
                        lastHandle = StartChunkZoneJob(lastHandle, nativeChunk, container.ZonesNative[i_zone]);
                    }
                }

                for (int i_grad = 0; i_grad < container.GradientsNative.Count; i_grad++)
                {
                    if (container.Gradients[i_grad].Bounds.Intersects(chunkBound))
                    {
                        lastHandle = StartChunkGradientJob(lastHandle, nativeChunk, container.GradientsNative[i_grad]);
                    }
                }

                for (int i_poly = 0; i_poly < container.PolygonsNative.Count; i_poly++)
                {
                    var polyData = container.PolygonsNative[i_poly];
                    if (polyData.Bounds.Intersects(chunkBound))
                    {
                        lastHandle = StartChunkFlatPolygonJob(lastHandle, nativeChunk, polyData);
                    }
                }
            }
            
            // The final step combines the accumulated output with the chunk's original heights and
            // the terrain's vertical size.
            var finalizeJob = new TerrainModification.FinalizeChunkOutput_Job()
            {
                ChunkOutput = nativeChunk.Output,
                OriginalHeights = nativeChunk.OriginalHeight,
                TerrainScaling = m_originalTerrain.size.y
            };

            chunkJobHandles[i_dChunk] =  finalizeJob.Schedule(lastHandle);
        }

        // Polls until every chunk has been copied, copying each one as soon as its chain finishes
        // instead of waiting on them in order, and the main thread spins meanwhile. The pass that
        // copies the last chunk still sets flag, so one more pass runs and ends the loop.
        bool flag = true;

        var copiedChunks = new NativeArray<int>(m_dirtyChunks.Count, Allocator.TempJob);

        while (flag)
        {
            flag = false;
            for (int i = 0; i < chunkJobHandles.Length; i++)
            {
                if (copiedChunks[i] == 0)
                {
                    flag = true;
                }

                var item = chunkJobHandles[i];
                if (item.IsCompleted && copiedChunks[i] == 0)
                {
                    item.Complete();
                    copiedChunks[i] = 1;
                    var chunkIndex = m_dirtyChunks[i];
                    CopyChunkDataToPatch(target, chunkIndex);
                }
            }
        }
            
        chunkJobHandles.Dispose();
        copiedChunks.Dispose();
        // A fresh list on each call, holding only the chunks from this rebuild whose DeltaAcc is
        // positive. These are the same chunks CopyChunkDataToPatch wrote.
        m_terrainInvalidationResult.Chunks = new();

        for (int i_dChunk = 0; i_dChunk < m_dirtyChunks.Count; i_dChunk++)
        {
            var i_chunk     = m_dirtyChunks[i_dChunk];

            if (m_nativeChunks.Items[i_chunk].Output.DeltaAcc[0] > 0.0f)
            {
                m_terrainInvalidationResult.Chunks.Add(i_chunk);
            }
        }

        // Emptied only after the copy and result loops, because both index through m_dirtyChunks.
        m_dirtyChunks.Clear();
    }

    #region Native

    /// <summary>
    /// Schedules two jobs after dependsOn. The first fills the chunk's PathIndices for path
    /// segments inside the widened chunk bounds, and the second rasterises those segments into the
    /// chunk output. The second handle is returned so the chain can continue.
    /// </summary>
    JobHandle StartChunkPathJob(JobHandle dependsOn, TerrainModification.NativeChunk nativeChunk, TerrainModification.NativePathData nativePath, float safeDistance)
    {
        var getPathSegmentsInBoundJobData = new TerrainModification.GetPathSegmentsInBounds_Job()
        {
            Bounds = new Bounds2D(nativeChunk.Bounds2D.Min - safeDistance * Vector2.one, nativeChunk.Bounds2D.Max + safeDistance * Vector2.one),
            PathIndices = nativeChunk.PathIndices,
            PathData = nativePath
        };

        var rasterJobData = new TerrainModification.RasterPathOnChunk_Job()
        {
            PathData         = nativePath,
            ChunkOutput      = nativeChunk.Output,
            PathIndices      = nativeChunk.PathIndices,
            ChunkWorldPositions = nativeChunk.WorldPositions
        };

        var pathIndexJobHandle = getPathSegmentsInBoundJobData.Schedule(dependsOn);
        return rasterJobData.Schedule(pathIndexJobHandle);
    }

    JobHandle StartChunkZoneJob(JobHandle dependsOn, TerrainModification.NativeChunk nativeChunk, TerrainModification.NativeZoneData nativeZone)
    {
        var rasterJobData = new TerrainModification.RasterZoneOnChunk_Job()
        {
            Zone                = nativeZone,
            ChunkOutput         = nativeChunk.Output,
            ChunkWorldPositions = nativeChunk.WorldPositions
        };

        return rasterJobData.Schedule(dependsOn);
    }

    JobHandle StartChunkFlatPolygonJob(JobHandle dependsOn, TerrainModification.NativeChunk nativeChunk, TerrainModification.NativePolygonData polygonData)
    {
        var rasterJobData = new TerrainModification.RasterFlatPolygonOnChunk_Job()
        {
            PolygonData = polygonData,
            ChunkOutput = nativeChunk.Output,
            ChunkWorldPositions = nativeChunk.WorldPositions
        };

        return rasterJobData.Schedule(dependsOn);
    }

    JobHandle StartChunkGradientJob(JobHandle dependsOn, TerrainModification.NativeChunk nativeChunk, TerrainModification.NativeGradientData nativeGradient)
    {
        var rasterJobData = new TerrainModification.RasterGradientOnChunk_Job()
        {
            Gradient            = nativeGradient,
            ChunkOutput         = nativeChunk.Output,
            ChunkWorldPositions = nativeChunk.WorldPositions
        };

        return rasterJobData.Schedule(dependsOn);
    }

    #endregion

    public void CopyChunkDataToPatch(HeightmapData target, int iChunk)
    {
        var chunk       = m_chunks[iChunk];
        var nativeChunk = m_nativeChunks.Items[iChunk];

        // Chunks whose DeltaAcc is not positive are skipped, which leaves their terrain heights
        // untouched.
        if (nativeChunk.Output.DeltaAcc[0] > 0.0f)
        {
            // The native FinalHeight goes into the flat buffer and is then byte-copied into the
            // [CountY, CountX] array. Both are row-major, so flat index x + y * CountX lands at
            // [y, x], the layout SetHeightsDelayLOD takes.
            NativeArray<float>.Copy(nativeChunk.Output.FinalHeight, chunk.TerrainHeightLinearTempBuffer);
            Buffer.BlockCopy(chunk.TerrainHeightLinearTempBuffer, 0, chunk.TerrainHeightBuffer, 0, chunk.TerrainHeightLinearTempBuffer.Length * sizeof(float));

            // Two passes smooth more strongly than one, and the second pass reads heights that the
            // first already changed.
            SmoothIter(chunk, nativeChunk);
            SmoothIter(chunk, nativeChunk);

            // Heights are written at the chunk's sample offset without rebuilding LOD.
            // TerrainSystem.Update calls ApplyDelayedHeightmapModification after permanent
            // changes.
            target.TerrainData.SetHeightsDelayLOD(chunk.OffsetX, chunk.OffsetY, chunk.TerrainHeightBuffer);
        }
    }

    /// <summary>
    /// Blends each interior sample toward a weighted 3x3 average and leaves the chunk's border
    /// samples unchanged. It works in place, so later samples already see smoothed neighbours from
    /// earlier rows and columns.
    /// </summary>
    static void SmoothIter(TerrainModificationWorkChunk chunk, TerrainModification.NativeChunk nativeChunk)
    {
        for (int y = 1; y < chunk.TerrainHeightBuffer.GetLength(0) - 1; y++)
        {
            for (int x = 1; x < chunk.TerrainHeightBuffer.GetLength(1) - 1; x++)
            {
                float thisPos = chunk.TerrainHeightBuffer[y, x];
                float xMin1  = chunk.TerrainHeightBuffer[y - 1, x] * 0.5f;
                float xPls1  = chunk.TerrainHeightBuffer[y + 1, x] * 0.5f;
                                           
                float yMin1  = chunk.TerrainHeightBuffer[y, x - 1] * 0.5f;
                float yPls1  = chunk.TerrainHeightBuffer[y, x + 1] * 0.5f;
                                           
                float xMin1yMin1 = chunk.TerrainHeightBuffer[y - 1, x - 1] * 0.25f;
                float xPls1yMin1 = chunk.TerrainHeightBuffer[y + 1, x - 1] * 0.25f;
                                   
                float xMin1yPls1 = chunk.TerrainHeightBuffer[y - 1, x + 1] * 0.25f;
                float xPls1yPls1 = chunk.TerrainHeightBuffer[y + 1, x + 1] * 0.25f;

                // The weights are 1 for the centre, 0.5 for the four edge neighbours and 0.25 for
                // the four corners, which sum to 4. Dividing by 4 therefore gives a weighted mean,
                // and a flat area of height h stays at h.
                var val = thisPos + 
                          xMin1 + xPls1 + yMin1 + yPls1 + 
                          xMin1yMin1 + xPls1yMin1 + xMin1yPls1 + xPls1yPls1;

                val /= 4.0f;

                var blendAcc  = nativeChunk.Output.BlendAccBuffer[x + y * chunk.CountX];
                var weightAcc = nativeChunk.Output.WeightAccBuffer[x + y * chunk.CountX];

                // Blend strength tops out at 0.8. Example: a BlendAcc of 0 gives a lerp of 0, so
                // the height stays. If the SmoothStep term reaches 1 with a WeightAcc of 1, the
                // lerp is 0.8. A WeightAcc below 0.1 is treated as 0.1.
                var lerpValue = 0.8f * Unit.Clamp01(Unit.SmoothStep(0.0f, 0.1f, blendAcc) / Mathf.Max(weightAcc, 0.1f));

                chunk.TerrainHeightBuffer[y, x] = Unit.Lerp(thisPos, val, lerpValue);
            }
        }
    }

    /// <summary>
    /// Draws a sphere at every sample of the last rebuilt chunks that received any blending. The
    /// colour shifts from blue toward red as BlendAcc rises.
    /// </summary>
    public void DebugLastWork()
    {
        var r = Core.Debug["TerrainModification"].Renderer;

        if (m_terrainInvalidationResult != null)
        {
            foreach (var iChunk in m_terrainInvalidationResult.Chunks)
            {
                var nativeChunk = m_nativeChunks.Items[iChunk];

                r.Parameters.SurfaceColor = Color.red;
                r.Parameters.SurfaceColor.a = 0.1f;
                r.Parameters.LineColor    = ColorPalette.Red;
                
                for (int i = 0; i < nativeChunk.Output.BlendAccBuffer.Length; i++)
                {
                    r.Parameters.LineColor    = Color.Lerp(ColorPalette.MediumBlue, Color.red, nativeChunk.Output.BlendAccBuffer[i]);

                    if (nativeChunk.Output.BlendAccBuffer[i] > 0.0f)
                        r.WireSphere(World.Terrain.Project(nativeChunk.WorldPositions[i]), 0.5f);
                }
            }
        }
    }
}
