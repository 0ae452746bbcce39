/*
 * Spawn chance tables keyed by satisfaction percentage. Each SpawnCoef pairs a percent range with
 * an array of chances, and SpawnRate returns the array of the first matching bracket. Populate
 * runs from the inspector when SpawnRangeCount changes and splits 0–100 into that many equal
 * brackets. SpawnCoefsTime limits a table to a window of game hours.
 */
using DORBEDEX;
using UnityEngine;
using Sirenix.OdinInspector;
using System.Linq;

[System.Serializable]
public class SpawnCoef
{
    [SuffixLabel("%")]
    public Range SatisfactionPercent = new Range(0, 100);
    [SuffixLabel("%")]
    public float[] SpawnChances = new float[0];
}

[System.Serializable]
public abstract class ASpawnCoefs
{
    public SpawnCoef[] SpawnCoefs = new SpawnCoef[0];
    [OnValueChanged("Populate")][UnityEngine.SerializeField][SuffixLabel("brackets")] private int SpawnRangeCount;

    public abstract bool IsValid();


    public float[] SpawnRate(int a_satisfactionPercent)
    {
        // With no matching bracket the result is an empty array. A match returns the bracket's own
        // array, so writing to it changes the table.
        float[] array = new float[0];
        foreach (SpawnCoef spawnCoef in SpawnCoefs)
        {
            if (spawnCoef.SatisfactionPercent.IsContain(a_satisfactionPercent))
            {
                array = spawnCoef.SpawnChances;
                break;
            }
        }
        return array;
    }
    private void Populate()
    {
        // Existing entries up to the new count are kept with their ranges rewritten; entries
        // beyond it are dropped.
        SpawnCoef[] array = new SpawnCoef[SpawnRangeCount];
        float step = 100f / SpawnRangeCount;
        for (int i = 0; i < SpawnRangeCount; i++)
        {
            if (i < SpawnCoefs.Length)
            {
                array[i] = SpawnCoefs[i];
            }
            else
            {
                array[i] = new SpawnCoef();
            }
            // Bounds are rounded up, so with 3 brackets the step is 33.33 and the ranges become
            // [0, 34], [34, 67] and [67, 100], with neighbours sharing a bound. With a count of 0
            // the step is infinite, the loop never runs, and the table becomes empty.
            array[i].SatisfactionPercent = new Range(Mathf.Ceil(step * i), Mathf.Ceil(step * (i + 1)));
        }
        SpawnCoefs = array;
    }
}

[System.Serializable]
public class SpawnCoefsTime : ASpawnCoefs
{
    [Tooltip("Range of time in hour of game time between coefs are valids. -1 on any value will be interpret as infinit bound.\nExemple : [-1; 200] coefs will be used from the begening of the game to the 200 hour's of the game")]
    public Range Time;

    public override bool IsValid()
    {
        // Both ends are strict comparisons, and -1 leaves a side open. With Time [50, 200], the
        // table is valid for game times over 50 and under 200, but not at exactly 200.
        return (Time.MinValue == -1f || Time.MinValue < Game.GameTimeHours.Time) &&
         (Time.MaxValue == -1f || Time.MaxValue > Game.GameTimeHours.Time);
    }
}
