/*
 * Owns the terrain heightmaps and the modifiers applied to them at runtime. StartRuntime moves the
 * scene terrain onto a runtime heightmap and creates the modification service, which register,
 * push and Update all call, so StartRuntime must run first. End puts the original data back.
 * Permanent modifiers stay until they are unregistered, while temporary ones last for one Update.
 * Each Update rebuilds the dirty chunks from both containers, drops the temporaries, and
 * re-dirties their areas on the next Update.
 */
using System.Collections.Generic;
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;

public class TerrainSystem
{
    public HeightmapTerrainComponent   TerrainComponent;
    public HeightmapData               OriginalHeightmap;
    public HeightmapData               RuntimeHeightmap;
    public TerrainModificationService  TerrainModificationService;

    TerrainModifierContainer m_permanentModifications;
    TerrainModifierContainer m_temporaryModifications;

    // Modifiers pushed this frame
    List<Bounds2D> m_thisFrameTemporaryBounds;
    /// <summary>
    /// Holds the bounds of modifiers pushed in the previous frame. Each Update dirties them again,
    /// so those chunks are rebuilt without any modifier that was not pushed again.
    /// </summary>
    List<Bounds2D> m_lastFrameTemporaryBounds;
    /// <summary>
    /// Set by register and unregister so that Update applies the delayed heightmap changes.
    /// </summary>
    bool           m_permanentModifiersThisFrame;

    public TerrainSystem()
    {
        m_permanentModifications = new();
        m_temporaryModifications = new();
        m_thisFrameTemporaryBounds = new();
        m_lastFrameTemporaryBounds = new();
    }

    public void StartEditor()
    {
        var terrainComponent = GameObject.FindObjectOfType<HeightmapTerrainComponent>();
        var terrainData = terrainComponent?.Terrain?.terrainData;

        if (terrainComponent != null && terrainData != null)
        {
            OriginalHeightmap = new HeightmapData() { TerrainData = terrainData };
            // In the editor the runtime heightmap is the original object, so End skips disposing
            // its buffers.
            RuntimeHeightmap = OriginalHeightmap;
            TerrainComponent = terrainComponent;

            TerrainComponent.InitialiseEditor();
        }
    }

    public void StartRuntime()
    {
        var terrainComponent = GameObject.FindObjectOfType<HeightmapTerrainComponent>();
        var terrainData      = terrainComponent?.Terrain?.terrainData;

        OriginalHeightmap = new HeightmapData() {TerrainData = terrainData};
        RuntimeHeightmap  = HeightmapData.Initialise(terrainData);
        RuntimeHeightmap.TerrainData.name = "RuntimeHeightmap";
        TerrainComponent = terrainComponent;

        TerrainComponent.InitialiseRuntime(World.TerrainSystem.RuntimeHeightmap.TerrainData);
        // The service samples the original terrain data, so chunk base heights come from the
        // unmodified heightmap rather than the runtime one.
        TerrainModificationService = new TerrainModificationService(OriginalHeightmap.TerrainData);

        TerrainComponent.Terrain.terrainData = RuntimeHeightmap.TerrainData;
    }

    public void Update()
    {
        // Example: a modifier pushed in frame N is applied in Update N. In Update N+1 its bounds
        // are dirtied here, so if it was not pushed again its chunks are rebuilt without it.
        foreach (var bounds in m_lastFrameTemporaryBounds)
        {
            TerrainModificationService.DirtyTerrain(bounds);
        }

        TerrainModificationService.ModifyTerrain(RuntimeHeightmap, m_permanentModifications, m_temporaryModifications);

        // Clear disposes the native data of this frame's temporary modifiers, so each one must be
        // pushed every frame to stay applied.
        m_temporaryModifications.Clear();
        m_lastFrameTemporaryBounds.Clear();

        m_lastFrameTemporaryBounds.AddRange(m_thisFrameTemporaryBounds);
        m_thisFrameTemporaryBounds.Clear();

        if (m_permanentModifiersThisFrame)
        {
            m_permanentModifiersThisFrame = false;
            var component = GameObject.FindObjectOfType<HeightmapTerrainComponent>();
            component.Terrain.ApplyDelayedHeightmapModification();
        }
    }

    public void End()
    {
        if (TerrainModificationService != null)
        {
            TerrainModificationService.End();
            m_permanentModifications.Clear();
            m_temporaryModifications.Clear();
        }
        // The runtime heightmap is a separate object with its own buffers only after StartRuntime.
        if (RuntimeHeightmap != OriginalHeightmap)
        {
            RuntimeHeightmap.GPUHeightBuffer.Dispose();
            RuntimeHeightmap.NativeHeightBuffer.Dispose();
            RuntimeHeightmap = OriginalHeightmap;
        }

        if (TerrainComponent != null)
        {
            TerrainComponent.Terrain.terrainData = OriginalHeightmap.TerrainData;
        }
    }

    public void RegisterPermanentModifier(ITerrainModifier modifier)
    {
        m_permanentModifications.Add(modifier);
        TerrainModificationService.DirtyTerrain(modifier.Bounds);
        m_permanentModifiersThisFrame = true;
    }

    public void UnregisterPermanentModifier(ITerrainModifier modifier)
    {
        m_permanentModifications.Remove(modifier);
        TerrainModificationService.DirtyTerrain(modifier.Bounds);
        m_permanentModifiersThisFrame = true;
    }

    public void PushTemporaryModifier(ITerrainModifier modifier)
    {
        m_temporaryModifications.Add(modifier);
        TerrainModificationService.DirtyTerrain(modifier.Bounds);
        m_thisFrameTemporaryBounds.Add(modifier.Bounds);
    }
}
