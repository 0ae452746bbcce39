/*
 * Applying unlocks the held upgrade definition in the session's upgrade list; null does nothing.
 */
using SpiritLand.BuildingSystem;
public class BuildingUpgradeUnlockable : IUnlockable
{
	public BuildingUpgradeDefinition Upgrade = new BuildingUpgradeDefinition();

	public void Apply()
	{
		if (Upgrade != null)
		{
			Game.GameplaySession.Upgrades.Unlock(Upgrade);
		}
	}
}
