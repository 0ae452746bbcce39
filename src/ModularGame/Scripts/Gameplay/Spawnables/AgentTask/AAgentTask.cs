/*
 * Generic task lifecycle. StartTask snapshots the owner into StartData and CurrentData once.
 * UpdateTask runs the subclass step and stops the task when its completion ratio reaches 1.
 * StopTask clears the started flag and calls OnTaskFinish.
 */
using UnityEngine;

public abstract class AAgentTask<T> where T : AgentTaskData, new()
{
    public T StartData = new T();
    public T CurrentData = new T();

    private bool m_isStarted = false;
    internal WorkAgent Owner { get; private set; }

    public AAgentTask(WorkAgent a_owner)
    {
        Owner = a_owner;
        // Copies a still-default StartData; real values come from StartTask.
        CurrentData.Copy(StartData);
        m_isStarted = false;
    }

    public void StartTask()
    {
        // Repeat calls do nothing until StopTask resets the flag, after which the task can be
        // started again.
        if (m_isStarted) return;

        StartData.Fill(Owner);
        CurrentData.Copy(StartData);

        OnTaskStart();
        m_isStarted = true;
    }

    /// <summary>
    /// Not guarded by m_isStarted, so OnTaskFinish runs even for a task that never started.
    /// </summary>
    public void StopTask()
    {
        m_isStarted = false;
        OnTaskFinish();
    }

    public void UpdateTask(float a_deltaTime)
    {
        if (m_isStarted == false) return;

        OnTaskUpdate(a_deltaTime);

        if (GetCompleteRatio() >= 1)
            StopTask();
    }

    internal abstract AgentTaskData EstimateEnd();

    public abstract float GetCompleteRatio();

    /// <summary>
    /// A Time of -1 on either side means unknown and gives 0. For example, start 3.0 and end 4.5
    /// give 1.5.
    /// </summary>
    public float Duration(AgentTaskData a_endData)
    {
        if (StartData.Time == -1) return 0;
        if (a_endData.Time == -1) return 0;

        return a_endData.Time - StartData.Time;
    }

    protected virtual void OnTaskStart()
    {
    }

    protected virtual void OnTaskUpdate(float a_deltaTime)
    {
    }

    protected virtual void OnTaskFinish()
    {
    }
}
