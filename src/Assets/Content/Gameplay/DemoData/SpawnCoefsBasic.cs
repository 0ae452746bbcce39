/*
 * Spawn coefficients with no condition: IsValid always returns true.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnCoefsBasic : ASpawnCoefs
{
    public override bool IsValid()
    {
        return true;
    }
}
