/*
 * Draws tree instances through an instanced renderer and hides trees that newly placed polygons
 * cover. TreeInstanceBuffer owns fixed-size persistent native arrays of transforms and
 * per-instance state. TreeSystem hands its transforms to an InstancedPropSystem and files every
 * instance index into a 32×32 grid over the terrain. When a polygon is added to
 * World.SpatialContainer, it disables nearby enabled instances and drops them from their cells,
 * and OnInstanceGridChanged tells listeners which cells were visited.
 */
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;
using Snowtopia.Graphics.Instancing;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using UnityEngine;

/// <summary>
/// Persistent allocations outlive frames and are released only by Dispose.
/// </summary>
public class TreeInstanceBuffer
{
	public const int MaxInstance = 32000;
	public NativeArray<InstanceTransform> InstanceTransforms;
	public NativeArray<InstanceState> InstancesStates;
	public int InstanceCount;

	public TreeInstanceBuffer()
	{
		InstanceTransforms = new NativeArray<InstanceTransform>(MaxInstance, Allocator.Persistent, NativeArrayOptions.ClearMemory);
		InstancesStates = new NativeArray<InstanceState>(MaxInstance, Allocator.Persistent, NativeArrayOptions.ClearMemory);
		InstanceCount = 0;
	}
	public void SetInstances(InstanceTransform[] transforms)
	{
		// transforms must fit in MaxInstance slots; entries past InstanceCount keep whatever an
		// earlier call or the zero clear left there.
		InstanceCount = transforms.Length;
		NativeArray<InstanceTransform>.Copy(transforms, InstanceTransforms, transforms.Length);
		for (int i = 0; i < transforms.Length; ++i)
			InstancesStates[i] = new InstanceState { Enabled = 1, ModelId = (uint)((i % 20 == 0) ? (2) : (i) % 2)	};
	}
    public void SetInstances(InstanceTransform[] transforms , InstanceState[] states)
    {
        InstanceCount = transforms.Length;
		NativeArray<InstanceTransform>.Copy(transforms, InstanceTransforms, transforms.Length);
		// states is copied by its own length, which may differ from transforms.
		NativeArray<InstanceState>.Copy(states, InstancesStates, states.Length);
    }
	public void SetInstanceState(int i, bool state)
	{
		// The struct is rebuilt so that only Enabled changes and ModelId is kept.
		InstancesStates[i] = new InstanceState { Enabled = (uint)(state ? 1 : 0), ModelId = InstancesStates[i].ModelId };
	}
	public void Dispose()
	{
		InstanceTransforms.Dispose();
		InstancesStates.Dispose();
	}

}

public class TreeSystem
{
    const int GridResolution = 32;

    public event Action<Point> OnInstanceGridChanged;
    public InstancedPropSystem InstancingSystem;
    ListInfluenceMap m_natureMap;

    public IInfluenceMapValue NatureInfluenceMap => m_natureMap;

    public SpatialGrid<List<int>> InstanceGrid;

	public TreeSystem(List<InstanceTransform> instanceTransforms)
    {
        InstancingSystem = new InstancedPropSystem(Game.Resources.InstancingResources, Game.Resources.TreetInstanceAsset, 20000);

        // Cells hold indices into the renderer's instance arrays, so the grid and those arrays
        // share one ordering.
        InstanceGrid = new SpatialGrid<List<int>>(World.Terrain.Bounds.Min, World.Terrain.Bounds.Max, GridResolution, GridResolution);
        for (int i = 0; i < InstanceGrid.Data.Length; ++i)
        {
            InstanceGrid.Data[i] = new List<int>();
        }

		if (instanceTransforms != null)
        {
            InstanceTransform[] transforms = instanceTransforms.ToArray();
            InstanceState[] states = new InstanceState[transforms.Length];
            for (int i = 0; i < states.Length; ++i)
			{
                // Uses the same model pattern as TreeInstanceBuffer.SetInstances.
                uint r = (uint)i % 2;
                if (i % 20 == 0)
                    r = 2;

                states[i] = new InstanceState { Enabled = 1, ModelId = r };
            }

            InstancingSystem.SetInstances(transforms, states);
            

            for (int i = 0; i < instanceTransforms.Count; ++i)
            {
                var p = InstanceGrid.GetCellIndexBounded(instanceTransforms[i].Position.ToHorizontal());
                InstanceGrid[p].Add(i);
            }

            // Subscribed only when instances were given.
            World.SpatialContainer.OnPolygonAdded += OnPolygonAdded;
        }
    }

    void OnPolygonAdded(SpatialContainerPolygon obj)
    {
        // Polygons on the Removable layer leave trees untouched.
        if (obj.Layer == (int)Game.Data.Layers.Removable)
            return;
        // Trees closer than 4 units horizontally to the polygon are hidden.
        var r = 4f;

        // Only cells overlapping the polygon's bounding box are scanned.
        var (low, hi) = InstanceGrid.GetMinMaxIndices(obj.Polygon.Bounds.Min, obj.Polygon.Bounds.Max);

        for (int x = low.x; x <= hi.x; ++x)
        {
            for (int y = low.y; y <= hi.y; ++y)
            {
                var list = InstanceGrid[x, y];

                for (int i = 0; i < list.Count; ++i)
                {
                    var idx = list[i];

                    if (InstancingSystem.Renderer.InstanceStates.Items[idx].Enabled == 0)
                        continue;

                    var pos = InstancingSystem.Renderer.InstanceTransforms.Items[idx].Position.ToHorizontal();

                    if (PolygonHelper.DistanceToPolygon(obj.Polygon, pos) < r)
                    {
                        HideInstance(idx);
                        // Swap-back moves the last index into slot i, so i-- makes the loop test
                        // that moved entry next.
                        list.RemoveAtSwapBack(i--);
                    }
                    // Raised for each enabled instance examined, hidden or not, so one cell can be
                    // reported several times.
                    if (OnInstanceGridChanged != null)
                        OnInstanceGridChanged.Invoke(new Point(x, y));
                }
            }
        }
        return;
    }

    /// <summary>
    /// Changes only the renderer state; the index stays in its grid cell unless the caller removes
    /// it, as OnPolygonAdded does.
    /// </summary>
    public void HideInstance(int idx)
    {
		InstancingSystem.Renderer.SetInstanceState(idx, false);
	}

	public void End()
	{
        InstancingSystem.End();
	}

}
