/*
 * Owns the game's influence grids over the terrain bounds: nature, buildings, security, and
 * attractiveness. Nature is rebuilt from the tree system's instance grid as pooled point sources,
 * then recomputed into cell values. Buildings and security only recompute from sources added
 * elsewhere. Attractiveness is computed cell by cell as nature plus buildings plus a base value,
 * clamped to 0..100, so it must be rebuilt after the other two. A tree-grid change only sets a
 * dirty flag; Update then rebuilds nature and attraction once. End frees the native memory of all
 * four grids.
 */
using DORBEDEX;
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;

public class InfluenceMaps
{
    /// <summary>
    /// Nature, Buildings and Attractivness share this resolution, and BuildAttractionMap depends on
    /// that.
    /// </summary>
    private const int ResolutionAttractivity = 256;
    private const int ResolutionSecurity = 256;
    
    private const float BaseTreeValueMultiplier = 500;

    public ListInfluenceMap Nature;
    public ListInfluenceMap Buildings;
    public BaseInfluenceMap Attractivness;
    public ListInfluenceMap Security;

    private FastPool<InfluenceSource> m_natureSourcesPool;
    private bool m_naturePropsDirty;

    public InfluenceMaps()
    {
        m_natureSourcesPool = new FastPool<InfluenceSource>();

        // World.Terrain, Game.Data and Game.TreeSystem must all exist when this constructor runs.
        Nature = new ListInfluenceMap(World.Terrain.Bounds, ResolutionAttractivity)
        {
            MinValue = 0,
            MaxValue = 100,
        };
        Buildings = new ListInfluenceMap(World.Terrain.Bounds, ResolutionAttractivity)
        {
            MinValue = -100, MaxValue = 100,
        };
        Attractivness = new BaseInfluenceMap(World.Terrain.Bounds, ResolutionAttractivity);

        Security = new ListInfluenceMap(World.Terrain.Bounds, ResolutionSecurity)
        {
            DefaultValue = Game.Data.InfluenceData.BaseSecurityValue,
            MinValue = 0,
            MaxValue = 100,
        };

        var treeSystem = Game.TreeSystem;
        treeSystem.OnInstanceGridChanged += TreeSystem_OnInstanceGridChanged;
    }

    public void Update()
    {
        // In the editor, with auto-rebuild on, the dirty flag is forced on every update.
        if (Application.isEditor && Game.Data.InfluenceData.AutoRebuild == true)
        {
            m_naturePropsDirty = true;
        }
        if (m_naturePropsDirty)
        {
            BuildNatureMap();
            BuildAttractionMap();
            m_naturePropsDirty = false;
        }
    }

    private void TreeSystem_OnInstanceGridChanged(Point obj)
    {
        m_naturePropsDirty = true;
    }

    public void BuildNatureMap()
    {
        // Returns every source from the previous build to the pool before the map is cleared, so
        // each rebuild reuses the same source objects.
        m_natureSourcesPool.ReleaseAll();
        Nature.Clear();

        var treeSystem = Game.TreeSystem;
        for (int i = 0; i < treeSystem.InstanceGrid.Data.Length; ++i)
        {
            Point point = treeSystem.InstanceGrid.GetCellIndex(i);
            // Empty or unallocated cells add no source.
            if (treeSystem.InstanceGrid.Data[i] != null && treeSystem.InstanceGrid.Data[i].Count != 0)
            {
                // Center of trees
                Vector3 middle = Vector3.zero;
                foreach (var tree in treeSystem.InstanceGrid.Data[i])
                {
                    middle += treeSystem.InstancingSystem.Renderer.InstanceTransforms.Items[tree].Position;
                }
                middle /= treeSystem.InstanceGrid.Data[i].Count;

                // density
                float cellWidth = treeSystem.InstanceGrid.CellSize.x * treeSystem.InstanceGrid.CellSize.y;
                // Trees per unit of cell area. Example: multiplier 500, max 100, a tree density
                // setting of 0.5, a radius of 100 and a measured density of 0.001 give
                // 500*100*0.001/0.5/100 = 1. The result is then clamped to 0..MaxValue.
                float density = ((float)treeSystem.InstanceGrid.Data[i].Count) / cellWidth;

                // value computation
                float value = BaseTreeValueMultiplier * Nature.MaxValue * density / Game.Data.InfluenceData.TreeDensity / Game.Data.InfluenceData.TreeRadius;
                // clamp
                value = Mathf.Clamp(value, 0, Nature.MaxValue);

                // create a source
                var src = m_natureSourcesPool.Take();
                // Builds a point source: start and end both sit at the trees' center, with the
                // configured tree radius.
                src.StartPosition = middle.ToHorizontal();
                src.EndPosition = middle.ToHorizontal();
                src.Radius = Game.Data.InfluenceData.TreeRadius;
                src.Value = value;
                Nature.AddSource(src);
            }
        }
        // Turns all the sources added above into grid values.
        Nature.Recompute();
    }


    public void BuildBuildingsMaps()
    {
        Buildings.Recompute();
    }

    public void BuildAttractionMap()
    {
        // One index addresses all three grids because they share the same bounds and resolution.
        for (int i = 0; i < Attractivness.Grid.Data.Length; i++)
        {
            Attractivness.Grid.Data[i] = (half)
                                            Mathf.Clamp(Nature.Grid.Data[i] +
                                            Buildings.Grid.Data[i] + 
                                            Game.Data.InfluenceData.BaseAttractivnessValue, 0, 100);
        }
    }

    public void BuildSecurityMap()
    {
        Security.Recompute();
    }

    public void End()
    {
        Security.Dispose();
        Nature.Dispose();
        Buildings.Dispose();
        Attractivness.Dispose();
    }
}

/// <summary>
/// An influence value with a radius, placed between a start and an end position. The
/// single-position constructor sets both ends to that position.
/// </summary>
public class InfluenceSource
{
    public Vector2 StartPosition;
    public Vector2 EndPosition;
    public float Radius;
    public float Value;

    public InfluenceSource()
    {
    }

    public InfluenceSource(Vector2 position, float value, float radius)
    {
        StartPosition = position;
        EndPosition = position;
        Radius = radius;
        Value = value;
    }

    public InfluenceSource(Vector2 from, Vector2 to, float value, float radius)
    {
        StartPosition = from;
        EndPosition = to;
        Radius = radius;
        Value = value;
    }
}
