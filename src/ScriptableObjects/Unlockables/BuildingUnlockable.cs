/*
 * Applying unlocks the referenced building in the session; an unset building is skipped.
 */
using SpiritLand.BuildingSystem;
public class BuildingUnlockable : IUnlockable
{
	public BuildingDescriptor Building;

	public void Apply()
	{
		if (Building != null)
		{
			Game.GameplaySession.Buildings.Unlock(Building);
		}
	}
}
