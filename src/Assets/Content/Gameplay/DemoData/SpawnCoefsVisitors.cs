/*
 * Spawn coefficients that apply only while the resort's visitor count lies strictly between the
 * range bounds, where -1 leaves a side open. Example: [-1; 200] is valid up to 199 visitors, and
 * [200; -1] from 201 upward.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SpawnCoefsVisitors : ASpawnCoefs
{
    [Tooltip("Range of visitors in the game between coefs are valids. -1 on any value will be interpret as infinit bound.\n" + 
        "Exemple : [-1; 200] coefs will be used from the begening of the game " + 
        "to 200 visitors are spawned")]
    [Sirenix.OdinInspector.SuffixLabel("visitors", false)]
    public Range Visitors;
    public override bool IsValid()
    {
        return (Visitors.MinValue == -1 || Visitors.MinValue < Game.ResortService.Visitors.Count()) && 
             (Visitors.MaxValue == -1 || Visitors.MaxValue > Game.ResortService.Visitors.Count());
    }
}
