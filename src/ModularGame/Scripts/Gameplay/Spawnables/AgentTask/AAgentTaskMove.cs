/*
 * Base for tasks that move an ITaskMove in a straight line to a fixed target, spending one unit of
 * autonomy per unit of distance. Completion is the fraction of the start-to-target distance
 * covered. EstimateEnd projects position, autonomy and time at arrival.
 */
using UnityEngine;

public abstract class AAgentTaskMove<T> : AAgentTask<T> where T : AgentTaskData, new()
{
    internal ITaskMove Mover { get; private set; }

    public Vector3 TargetPosition = Vector3.zero;

    public AAgentTaskMove(WorkAgent a_owner, ITaskMove a_mover, Vector3 a_targetPosition) : base (a_owner)
    {
        Mover = a_mover;
        TargetPosition = a_targetPosition;
    }

    protected override void OnTaskUpdate(float a_deltaTime)
    {
        // Each step is delta time times speed, and the mover snaps to the target when it is within
        // one step, so it never overshoots. For example, speed 2 and delta 0.5 give a step of 1;
        // at distance 0.6 the mover lands and spends 0.6 autonomy.
        float speed = a_deltaTime * Mover.Speed;
        float dist = Mathf.Abs(Vector3.Distance(TargetPosition, Mover.Position));

        if (dist > speed)
        {
            Mover.Autonomy -= speed;
            Mover.Position += (TargetPosition - Mover.Position).normalized * speed;
        }
        else
        {
            Mover.Autonomy -= dist;
            Mover.Position = TargetPosition;
        }
    }

    public override float GetCompleteRatio()
    {
        float initialDistance = Vector3.Distance(StartData.Position, TargetPosition);
        float remainingDistance = Vector3.Distance(Mover.Position, TargetPosition);
        // A trip of zero length counts as already complete.
        if (initialDistance < float.Epsilon)
            return 1;
        else
            return Mathf.Clamp01(1.0f - (remainingDistance / initialDistance));
    }

    /// <summary>
    /// Projects from CurrentData: arrival time is distance over speed, and autonomy is floored at
    /// 0. For example, 50 units at speed 10 adds 5 to Time.
    /// </summary>
    internal override AgentTaskData EstimateEnd()
    {
        AgentTaskData end = new AgentTaskData();
        end.Copy(CurrentData);

        float dist = Mathf.Abs(Vector3.Distance(CurrentData.Position, TargetPosition));

        end.Autonomy -= dist;
        if (end.Autonomy < 0) end.Autonomy = 0;

        end.Time += dist / Mover.Speed;
        end.Position = TargetPosition;

        return end;
    }
}
