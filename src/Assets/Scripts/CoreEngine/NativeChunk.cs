/*
 * Copies one rectangular terrain work chunk into persistent native buffers for job-based height
 * modification. FromChunk flattens the chunk's 2D world positions and the terrain's current
 * heights into arrays of CountX * CountY entries, both in the same row-major order. It also
 * allocates zeroed accumulation and result buffers in Output. Every buffer uses
 * Allocator.Persistent, so the instance must be released through Dispose once work on the chunk is
 * done.
 */
using DORBEDEX.Unity.Geometry;
using Unity.Collections;
using UnityEngine;

namespace TerrainModification
{
    public class NativeChunk
    {
        public Bounds2D Bounds2D;
        public NativeArray<Vector2> WorldPositions;
        public NativeArray<float> OriginalHeight;
        public NativeChunkOutput Output;
        public NativeList<int> PathIndices;

        /// <summary>
        /// Frees every buffer FromChunk allocates, including the five held in Output.
        /// </summary>
        public void Dispose()
        {
            WorldPositions.Dispose();
            OriginalHeight.Dispose();
            PathIndices.Dispose();

            Output.HeighAccBuffer.Dispose();
            Output.WeightAccBuffer.Dispose();
            Output.BlendAccBuffer.Dispose();
            Output.FinalHeight.Dispose();
            Output.DeltaAcc.Dispose();
        }
        
        public static NativeChunk FromChunk(TerrainModificationWorkChunk chunk, TerrainData data)
        {
            var nativeChunk = new NativeChunk();
            nativeChunk.Bounds2D = chunk.Bounds;
            int area = chunk.CountX * chunk.CountY;

            nativeChunk.WorldPositions = new NativeArray<Vector2>(area, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
            // Flat index i maps to x = i % CountX and y = i / CountX; with CountX = 4, i = 6 reads
            // position [2, 1].
            for (int i = 0; i < nativeChunk.WorldPositions.Length; i++)
                nativeChunk.WorldPositions[i] =  chunk.WorldPositions[i % chunk.CountX, i / chunk.CountX];

            var originalHeights = data.GetHeights(chunk.OffsetX, chunk.OffsetY, chunk.CountX, chunk.CountY);
            nativeChunk.OriginalHeight = new NativeArray<float>(area, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
            // An exception during the height copy pauses an attached debugger and is then
            // swallowed, so the method still goes on to return a chunk.
            try
            {
                // GetHeights returns a [row, column] array, so the indices are swapped relative to
                // WorldPositions to put each height at the same flat slot i.
                for (int i = 0; i < nativeChunk.WorldPositions.Length; i++)
                    nativeChunk.OriginalHeight[i] = originalHeights[i / chunk.CountX, i % chunk.CountX];
            }
            catch
            {
                System.Diagnostics.Debugger.Break();
            }

            nativeChunk.PathIndices = new NativeList<int>(20, Allocator.Persistent);

            nativeChunk.Output = new NativeChunkOutput();
            // These output buffers use the default cleared memory, so accumulation starts from
            // zero.
            nativeChunk.Output.HeighAccBuffer = new NativeArray<float>(area, Allocator.Persistent);
            nativeChunk.Output.WeightAccBuffer = new NativeArray<float>(area, Allocator.Persistent);
            nativeChunk.Output.BlendAccBuffer = new NativeArray<float>(area, Allocator.Persistent);
            nativeChunk.Output.FinalHeight = new NativeArray<float>(area, Allocator.Persistent);
            // A single-element buffer holding one accumulated value for the whole chunk.
            nativeChunk.Output.DeltaAcc = new NativeArray<float>(1, Allocator.Persistent);
            return nativeChunk;
        }
    }
}
