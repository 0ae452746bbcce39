/*
 * Unlock that, when applied, unlocks the chosen age (inspector range 1–3) in the session.
 */
using UnityEngine;

public class AgeUnlockable : IUnlockable
{
	[Range(1, 3)]
	public int Age;

	public void Apply()
	{
		Game.GameplaySession.UnlockAge(Age);
	}
}
