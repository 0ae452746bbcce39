/*
 * Destroy aspect of a building that clears the current selection, plays the destroy UI sound, then
 * destroys the building; the Owner setter discards any assignment.
 */
using DORBEDEX.Unity;
public class BuildingDestroyable : IDestroyable
{
	public BuildingController Building { get; private set; }
	public IGameElement Owner { get => Building.GameElement; set { } }

	public BuildingDestroyable(BuildingController a_building)
	{
		Building = a_building;
	}

	public void Destroy()
	{
		Interface.SelectionService.Deselect();
		Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.IGS_DestroyElmt);
		Building.Destroy();
	}
}
