/*
 * Small data holders for buildings: a generic wrapper around a building script, and lodge gameplay
 * data that derives worker efficiency from the lodge's work slots.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class BuildingGameplayData<T> where T : IBuildingScript
{
    public T Reference { get; private set; }

    public BuildingGameplayData(T a_reference)
    {
        Reference = a_reference;
    }
}

public class ConstructorLodgeGameplayData
{
    internal ConstructorLodgeScript Target { get; private set; }
    public bool IsOpen;

    public ConstructorLodgeGameplayData(ConstructorLodgeScript a_target)
    {
        Target = a_target;
    }

    public float EfficiencyRatio => WorkerEfficiencyRatio;

    /// <summary>
    /// Filled slots divided by required workers: 1 of 2 gives 0.5, and zero required workers gives
    /// 1.
    /// </summary>
    public float WorkerEfficiencyRatio
    {
        get
        {
            if (Target.RuntimeData.WorkersCount == 0)
                return 1f;

            return (float)Target.WorkSlots.WorkersCount / (float)Target.RuntimeData.WorkersCount;
        }
    }
}
