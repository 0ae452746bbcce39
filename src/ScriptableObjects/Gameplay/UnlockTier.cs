/*
 * Holds one profile unlockable, grouped under Unlock in the inspector.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class UnlockTier
{
	[TitleGroup("Unlock")]
	public IProfileUnlockable Unlockable;
}
