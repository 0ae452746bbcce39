/*
 * Framework module that sets up the World terrain services and spatial container. Start finds the
 * scene's HeightmapTerrainComponent, whose position becomes the terrain origin, and builds a
 * TerrainSystem in editor or runtime mode. Update ticks it while playing, and End releases it
 * together with the spatial container.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Framework;
using DORBEDEX.Unity.Geometry;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Modules/World")]
public class WorldModule : Sirenix.OdinInspector.SerializedScriptableObject, DORBEDEX.Unity.Framework.IModule {

    public IEnumerable<string> Scenes {
        get {
            yield break;
        }
    }

    public IEnumerable<Type> Targets {
        get {
            yield return typeof(World);
        }
    }

    public void Start() {
        // Outside play mode, both Terrain and UnmodifiedTerrain read the original heightmap and
        // are wrapped in EditorTerrainServiceWrapper.
        if (!Application.isPlaying) {
            HeightmapTerrainComponent terrain = UnityEngine.Object.FindObjectOfType<HeightmapTerrainComponent>();

            World.TerrainSystem = new TerrainSystem();
            World.TerrainSystem.StartEditor();
            World.Terrain = new TerrainDataService(World.TerrainSystem.OriginalHeightmap.TerrainData, terrain.transform.position);
            World.UnmodifiedTerrain = new TerrainDataService(World.TerrainSystem.OriginalHeightmap.TerrainData, terrain.transform.position);
            World.Terrain = new EditorTerrainServiceWrapper(World.Terrain);
            World.UnmodifiedTerrain = new EditorTerrainServiceWrapper(World.UnmodifiedTerrain);
            // The container's bounds come from the original heightmap's size, the same as in play
            // mode.
            World.SpatialContainer = new NativeSpatialContainer(new Bounds2D(Vector2.zero, World.TerrainSystem.OriginalHeightmap.TerrainData.size.x, World.TerrainSystem.OriginalHeightmap.TerrainData.size.z), 50f);
        } else {
            HeightmapTerrainComponent terrain = UnityEngine.Object.FindObjectOfType<HeightmapTerrainComponent>();

            World.TerrainSystem = new TerrainSystem();
            World.TerrainSystem.StartRuntime();
            // In play mode Terrain reads the runtime heightmap while UnmodifiedTerrain keeps
            // reading the original, so the two can differ once the runtime heightmap changes.
            World.Terrain = new TerrainDataService(World.TerrainSystem.RuntimeHeightmap.TerrainData, terrain.transform.position);
            World.UnmodifiedTerrain = new TerrainDataService(World.TerrainSystem.OriginalHeightmap.TerrainData, terrain.transform.position);
            World.SpatialContainer = new NativeSpatialContainer(new Bounds2D(Vector2.zero, World.TerrainSystem.OriginalHeightmap.TerrainData.size.x, World.TerrainSystem.OriginalHeightmap.TerrainData.size.z), 50f);
        }
    }

    public void Update() {
        if (UnityEngine.Application.isPlaying) {
            // The container's debug drawing goes to the "Word/Collisions" debug context each
            // frame.
            World.SpatialContainer.Debug3D(Core.Debug["Word/Collisions"].Renderer);

            if (World.TerrainSystem != null) {
                World.TerrainSystem.Update();
            }

            if (World.TerrainModificationService != null) {
                World.TerrainModificationService.DebugLastWork();
            }
        }
    }

    /// <summary>
    /// Each release is guarded by a null check in case Start never assigned the object.
    /// </summary>
    public void End() {
        if (World.TerrainSystem != null) {
            World.TerrainSystem.End();
        }

        if (World.SpatialContainer != null) {
            World.SpatialContainer.Dispose();
        }
    }
}
