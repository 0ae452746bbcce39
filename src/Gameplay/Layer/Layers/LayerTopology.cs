/*
 * Shows the topology overlay while active: Activate builds a new overlay from the game's topology
 * material and sets it on the terrain component, and Deactivate sets the overlay to null.
 */
using UnityEngine;

public class LayerTopology : ILayer
{
	#region Variables
	public ELayerType LayerType { get { return ELayerType.TopologyLayer; } }

	

	ITerrainOverlay m_overlay;

	#endregion

	#region ILayer

	public void Activate()
	{
		m_overlay = new TopologyTerrainOverlay(Game.Resources.TopologyOverlayMaterial);
        World.TerrainSystem.TerrainComponent.SetOverlay(m_overlay);
       
	}
	
	public void Deactivate()
	{
		World.TerrainSystem.TerrainComponent.SetOverlay(null);
       
    }
	#endregion
}
