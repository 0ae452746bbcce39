/// <summary>
/// Holds the warehouse's open flag and derives its efficiency from staffing as filled slots over
/// required workers, so 1 of 2 gives 0.5. Zero required workers counts as fully efficient, 1.
/// </summary>
public class SnowgroomerWharehouseGameplayData
{
    public bool IsOpen;

    public SnowgroomerWharehouseScript Target { get; private set; }

    public SnowgroomerWharehouseGameplayData(SnowgroomerWharehouseScript a_target)
    {
        Target = a_target;
    }

    public float EfficiencyRatio => WorkerEfficiencyRatio;
    
    public float WorkerEfficiencyRatio
    {
        get
        {
            if (Target.RuntimeData.WorkersCount == 0)
            {
                return 1;
            }

            return Target.WorkSlots.WorkersCount / (float)Target.RuntimeData.WorkersCount;
        }
    }
}
