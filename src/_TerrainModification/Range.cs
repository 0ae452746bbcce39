/*
 * Serializable float range whose lower and upper bounds can each be switched off. It offers a
 * membership test, a midpoint and a random pick, and Odin attributes group and hide the bound
 * fields in the inspector.
 */
using System;
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Range
{
    [HorizontalGroup("Min", 0)] [ShowIf("HasMin")]
    public float MinValue;

    [HorizontalGroup("Min", 0)] public bool HasMin = true;
    [HorizontalGroup("Max", 0)] public bool HasMax = true;
    [HorizontalGroup("Max", 0)] [ShowIf("HasMax")] public float MaxValue = 1.0f;

    public Range(float a_minValue = 0f, float a_maxValue = 1f)
    {
        MinValue = a_minValue;
        MaxValue = a_maxValue;
        HasMin = true;
        HasMax = true;
    }

    public bool IsContain(float a_value)
    {
        // A disabled bound is not checked, so with both off every value is contained.
        return (!HasMin || a_value >= MinValue) && (!HasMax || a_value <= MaxValue);
    }

    public float MiddleValue
    {
        get
        {
            // With one bound enabled this returns that bound, and with none it returns 0;
            // RandomValue follows the same rules. For example, 2 to 6 gives 4.
            if (!HasMin && !HasMax)
            {
                return 0f;
            }

            if (!HasMin)
            {
                return MaxValue;
            }

            if (!HasMax)
            {
                return MinValue;
            }

            return MinValue + (MaxValue - MinValue) / 2f;
        }
    }

    public float RandomValue()
    {
        if (!HasMin && !HasMax)
        {
            return 0f;
        }

        if (!HasMin)
        {
            return MaxValue;
        }

        if (!HasMax)
        {
            return MinValue;
        }

        // Ordering with Min and Max accepts MinValue above MaxValue; for example, 5 and 1 pick
        // from 1 to 5.
        return Random.Range(Mathf.Min(MinValue, MaxValue), Mathf.Max(MinValue, MaxValue));
    }
    
}
