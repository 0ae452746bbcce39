/*
 * Snapshot of an agent's time, position and autonomy, used as a task's start, current and
 * estimated end state.
 */
using UnityEngine;

public class AgentTaskData
{
    public float Time;
    public Vector3 Position;
    public float Autonomy;

    /// <summary>
    /// Time comes from game hours. Agents that do not implement ITaskMove get zero position and
    /// zero autonomy.
    /// </summary>
    public virtual AgentTaskData Fill(WorkAgent a_reference)
    {
        Time = Game.GameTimeHours.Time;

        if (a_reference is ITaskMove)
        {
            Position = (a_reference as ITaskMove).Position;
            Autonomy = (a_reference as ITaskMove).Autonomy;
        }
        else
        {
            Position = Vector3.zero;
            Autonomy = 0;
        }

        return this;
    }

    /// <summary>
    /// Copies field by field and returns this for chaining.
    /// </summary>
    public virtual AgentTaskData Copy(AgentTaskData a_source)
    {
        Time = a_source.Time;
        Position = a_source.Position;
        Autonomy = a_source.Autonomy;
        return this;
    }
}
