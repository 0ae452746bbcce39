/*
 * Spawn coefficients that apply only while the number of idle workers, those whose Slot is null,
 * lies strictly between the range bounds, where -1 leaves a side open. Example: [5; -1] is valid
 * from six idle workers upward.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SpawnCoefsWorkforce : ASpawnCoefs
{
    [Tooltip("Range of workforce in the game between coefs are valids. -1 on any value will be interpret as infinit bound.\n"+
        "Exemple : [-1; 200] coefs will be used from the begening of the game "+
        "to 200 workforce are spawned")]
    [Sirenix.OdinInspector.SuffixLabel("workers", false)]
    public Range Workforces;
    public override bool IsValid()
    {
        if (Workforces.MinValue == -1 || Workforces.MinValue < Game.WorkerPool.Workers.Count(x => x.Slot is null))
        {
            if (Workforces.MaxValue != -1)
            {
                // Reached only after the lower bound has passed; an open upper bound returns true
                // without counting again.
                return Workforces.MaxValue > Game.WorkerPool.Workers.Count(x => x.Slot is null);
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }
}
