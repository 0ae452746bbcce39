/*
 * Move task toward a building, holding the target BuildingAspect until it finishes.
 * WorkAgent.State reports it as TravelingToTarget.
 */
using UnityEngine;

public class AgentTaskMoveBuilding : AAgentTaskMove<AgentTaskData>
{
    public BuildingAspect Target;

    public AgentTaskMoveBuilding(WorkAgent a_owner, ITaskMove a_mover, Vector3 a_targetPosition, BuildingAspect a_target) : base(a_owner, a_mover, a_targetPosition)
    {
        Target = a_target;
    }

    protected override void OnTaskFinish()
    {
        base.OnTaskFinish();

        // Cleared after the move's finish hook, so Target is null once the task has stopped.
        Target = null;
    }
}
