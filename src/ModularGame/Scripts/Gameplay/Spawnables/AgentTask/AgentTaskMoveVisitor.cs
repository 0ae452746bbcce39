/*
 * Move task toward a Visitor, holding the target only until it finishes. WorkAgent.State reports
 * it as Idle, since no branch there matches its type.
 */
using UnityEngine;

public class AgentTaskMoveVisitor : AAgentTaskMove<AgentTaskData>
{
    public Visitor Target;

    public AgentTaskMoveVisitor(WorkAgent a_owner, ITaskMove a_mover, Vector3 a_targetPosition, Visitor a_target) : base(a_owner, a_mover, a_targetPosition)
    {
        Target = a_target;
    }

    protected override void OnTaskFinish()
    {
        base.OnTaskFinish();

        Target = null;
    }
}
