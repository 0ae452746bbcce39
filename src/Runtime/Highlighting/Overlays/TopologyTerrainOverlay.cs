/*
 * Passes only the opacity and the terrain's world bounds to the constructor-supplied material,
 * with no data texture or value range.
 */
using UnityEngine;

public class TopologyTerrainOverlay : ITerrainOverlay
{
    public Material Material
    {
        get
        {
            return m_material;
        }
    }

    private Material m_material;

    public TopologyTerrainOverlay(Material material)
    {
        m_material = material;
    }

    public void OnBeforeRender(MaterialPropertyBlock propertyBlock, float opacity)
    {
        propertyBlock.SetFloat("Opacity", opacity);
        propertyBlock.SetVector("TerrainMin", World.Terrain.Bounds.Min);
        propertyBlock.SetVector("TerrainMax", World.Terrain.Bounds.Max);
    }
}
