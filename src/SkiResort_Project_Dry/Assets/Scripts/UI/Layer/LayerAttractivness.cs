/// <summary>
/// Shows the attractiveness influence map as a terrain overlay, colored by its gradient over 0 to
/// 100. Deactivate sets the terrain overlay to null, whichever layer set it.
/// </summary>
public class LayerAttractivness : ILayer
{
    private ITerrainOverlay m_overlay;

    public void Activate()
    {
        m_overlay = new InfluenceMapOverlay(
                Game.Resources.InfluenceOverlayMaterial,
                Game.InfluenceMaps.Attractivness,
                Game.Data.InfluenceData.Gradients[InfluenceColors.Attractivness],
                0f,
                100f
                );
        World.TerrainSystem.TerrainComponent.SetOverlay(m_overlay);
    }

    public void Deactivate()
    {
        World.TerrainSystem.TerrainComponent.SetOverlay(null);
    }

    public ELayerType LayerType => ELayerType.AttractivnessLayer;
}
