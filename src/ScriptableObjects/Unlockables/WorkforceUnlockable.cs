/*
 * Profile unlock that spawns Count workers through the demo gameplay controller, one call each;
 * zero or negative spawns none.
 */
using UnityEngine;

using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine.Events;

public class WorkforceUnlockable : IProfileUnlockable
{
	public int Count;

	public void OnUnlock()
	{
		for(int i = 0; i< Count; ++i)
		{
			Game.DemoGameplayControler.SpawnWorker();
        }
	}
}
