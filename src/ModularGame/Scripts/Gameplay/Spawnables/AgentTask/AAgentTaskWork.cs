/*
 * Base for work tasks. It holds the ITaskWork performer and, after the base finish hook, raises
 * WorkAgent.OnTaskWorkFinished with the owner and this task.
 */
using UnityEngine;

public abstract class AAgentTaskWork<T> : AAgentTask<T> where T : AgentTaskData, new()
{
    internal ITaskWork Worker { get; private set; }

    public AAgentTaskWork(WorkAgent a_owner, ITaskWork a_worker) : base(a_owner)
    {
        Worker = a_worker;
    }

    protected override void OnTaskFinish()
    {
        base.OnTaskFinish();

        // Generic classes are invariant, so this as cast yields null whenever T is a subclass
        // rather than AgentTaskData itself.
        if (WorkAgent.OnTaskWorkFinished != null)
            WorkAgent.OnTaskWorkFinished(Owner, this as AAgentTaskWork<AgentTaskData>);
    }
}
