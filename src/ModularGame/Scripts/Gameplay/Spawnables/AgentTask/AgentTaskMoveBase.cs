/*
 * Move task back to base that refills the mover's autonomy on arrival. The amount comes from a
 * delegate, so it is read at finish time.
 */
using UnityEngine;

public class AgentTaskMoveBase : AAgentTaskMove<AgentTaskData>
{
    public GetRefillAmout RefillAmount;
    public bool IsRefillNeeded = true;

    public delegate float GetRefillAmout();

    /// <summary>
    /// a_isRefillNeeded defaults to false, and WorkAgent.IsFree treats this task as busy only when
    /// it is true.
    /// </summary>
    public AgentTaskMoveBase(WorkAgent a_owner, ITaskMove a_mover, Vector3 a_targetPosition, GetRefillAmout a_refillAmout, bool a_isRefillNeeded = false) : base(a_owner, a_mover, a_targetPosition)
    {
        RefillAmount = a_refillAmout;
        IsRefillNeeded = a_isRefillNeeded;
    }

    protected override void OnTaskFinish()
    {
        base.OnTaskFinish();

        // Refills only on full arrival; a task stopped midway keeps the reduced autonomy.
        // CurrentData then records the resulting value either way.
        if (GetCompleteRatio() >= 1)
            Mover.Autonomy = RefillAmount();

        CurrentData.Autonomy = Mover.Autonomy;
    }

    /// <summary>
    /// The estimate assumes the refill happens on arrival.
    /// </summary>
    internal override AgentTaskData EstimateEnd()
    {
        AgentTaskData e = base.EstimateEnd();
        e.Autonomy = RefillAmount();
        return e;
    }
}
