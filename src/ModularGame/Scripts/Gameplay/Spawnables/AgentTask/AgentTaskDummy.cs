/*
 * Placeholder task that does nothing. Its completion ratio stays 0, so UpdateTask never stops it,
 * and its estimated end equals its current data.
 */
using UnityEngine;

public class AgentTaskDummy : AAgentTask<AgentTaskData>
{
    public AgentTaskDummy(WorkAgent a_owner) : base(a_owner)
    {
    }

    protected override void OnTaskUpdate(float a_deltaTime)
    {
    }

    public override float GetCompleteRatio()
    {
        return 0;
    }

    internal override AgentTaskData EstimateEnd()
    {
        AgentTaskData e = new AgentTaskData();
        e.Copy(CurrentData);
        return e;
    }
}
