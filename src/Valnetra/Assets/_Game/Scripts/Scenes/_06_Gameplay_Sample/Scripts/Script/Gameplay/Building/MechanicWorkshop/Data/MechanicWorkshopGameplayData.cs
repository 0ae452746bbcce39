/*
 * Holds the open flag for one mechanic workshop and derives its efficiency from how many of its
 * required worker slots are filled.
 */
using UnityEngine;

public class MechanicWorkshopGameplayData
{
    #region Members

    public bool IsOpen;

    #endregion

    #region Properties

    public MechanicWorkshopScript Target { get; private set; }

    public float EfficiencyRatio
    {
        get
        {
            return WorkerEfficiencyRatio;
        }
    }

    public float WorkerEfficiencyRatio
    {
        get
        {
            if (Target.RuntimeData.WorkersCount == 0)
                return 1;

            // Filled slots over required workers, e.g. 1 of 2 gives 0.5. The target's RuntimeData
            // must already exist; it is created in OnCreate.
            return (float)Target.WorkSlots.WorkersCount / Target.RuntimeData.WorkersCount;
        }
    }

    #endregion

    public MechanicWorkshopGameplayData(MechanicWorkshopScript a_target)
    {
        Target = a_target;
    }
}
