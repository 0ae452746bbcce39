/*
 * Base work agent that runs a queue of tasks. m_plan holds pending tasks, CurrentTask is the task
 * in progress and raises OnTaskChangedCallback when it changes, and History keeps recent entries.
 * State is derived from the current task's type, IsFree tells callers when tasks may be queued,
 * and EnqueueTasks refuses them otherwise. GetTargetPosition picks the nearer end of a lift or
 * slope, and the save data stores only Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorkAgent
{
    public Guid Id;

    /// <summary>
    /// Static, so one event is shared by all agents. AAgentTaskWork raises it when a work task
    /// finishes.
    /// </summary>
    public static Action<WorkAgent, AAgentTaskWork<AgentTaskData>> OnTaskWorkFinished;

    /// <summary>
    /// Type checks run in order: base return, building move, then work. Any other task type, such
    /// as AgentTaskMoveVisitor, reports Idle.
    /// </summary>
    public EAgentState State
    {
        get
        {
            if (CurrentTask == null) return EAgentState.Idle;

            if (CurrentTask is AgentTaskMoveBase)
            {
                return EAgentState.TravelingToBase;
            }
            else if (CurrentTask is AgentTaskMoveBuilding)
            {
                return EAgentState.TravelingToTarget;
            }
            else if (CurrentTask is AAgentTaskWork<AgentTaskData>)
            {
                return EAgentState.Working;
            }
            return EAgentState.Idle;
        }
    }

    public List<AAgentTask<AgentTaskData>> History = new List<AAgentTask<AgentTaskData>>();

    private AAgentTask<AgentTaskData> m_currentTask;
    public Action<AAgentTask<AgentTaskData>> OnTaskChangedCallback;

    public List<AAgentTask<AgentTaskData>> m_plan = new List<AAgentTask<AgentTaskData>>();

    public WorkAgent(Guid a_id)
    {
        Id = a_id;
    }

    /// <summary>
    /// Inserts newest first. Once an eleventh entry arrives, the entry at index 10 is dropped,
    /// keeping at most 10.
    /// </summary>
    protected void AddHistoryEntry(AAgentTask<AgentTaskData> a_entry)
    {
        History.Insert(0, a_entry);

        if (History.Count > 10)
            History.RemoveAt(10);
    }

    /// <summary>
    /// Removes and returns the front of the plan, or returns null when the plan is empty.
    /// </summary>
    protected AAgentTask<AgentTaskData> DequeueNextStep()
    {
        AAgentTask<AgentTaskData> result = null;

        if (m_plan.Count > 0)
        {
            result = m_plan[0];
            m_plan.RemoveAt(0);
        }

        return result;
    }

    public virtual void StopCurrentTask()
    {
        if (CurrentTask != null)
            CurrentTask.StopTask();

        CurrentTask = null;
    }

    /// <summary>
    /// Stops the current task, then makes each queued task current and stops it in turn until the
    /// plan is empty, so every queued task's OnTaskFinish runs. Afterwards CurrentTask is null and
    /// m_plan is empty.
    /// </summary>
    public virtual void StopAllTasks()
    {
        while (CurrentTask != null)
        {
            StopCurrentTask();
            CurrentTask = DequeueNextStep();
        }
    }

    /// <summary>
    /// After clearing everything, queues one AgentTaskDummy. Its completion ratio is always 0, so
    /// if it becomes current it never ends through UpdateTask.
    /// </summary>
    public void Destroy()
    {
        StopAllTasks();

        List<AAgentTask<AgentTaskData>> tasks = new List<AAgentTask<AgentTaskData>>();
        tasks.Add(new AgentTaskDummy(this));
        EnqueueTasks(tasks);
    }

    public AAgentTask<AgentTaskData> CurrentTask
    {
        get { return m_currentTask; }
        set
        {
            // The callback fires only on a real change, and it receives the new value, which may
            // be null.
            bool changed = m_currentTask != value;
            m_currentTask = value;
            if (changed)
                OnTaskChangedCallback?.Invoke(value);
        }
    }

    public T GetCurrentTask<T>() where T : AAgentTask<AgentTaskData>
    {
        if (CurrentTask == null) return null;
        if (!(CurrentTask is T)) return null;
        return CurrentTask as T;
    }

    /// <summary>
    /// Appends to the plan only when IsFree is true. Otherwise it logs an error and returns false
    /// without queuing anything.
    /// </summary>
    public bool EnqueueTasks(List<AAgentTask<AgentTaskData>> a_tasks)
    {
        if (!IsFree)
        {
            Debug.LogError("Constructor is not free, please wait before enqueue tasks");
            return false;
        }

        m_plan.AddRange(a_tasks);
        return true;
    }

    /// <summary>
    /// The agent is free when it has no task, or when it is returning to base without needing a
    /// refill. A refill trip keeps it busy.
    /// </summary>
    public virtual bool IsFree
    {
        get
        {
            if (CurrentTask == null) return true;
            if (CurrentTask is AgentTaskMoveBase && !(GetCurrentTask<AgentTaskMoveBase>().IsRefillNeeded)) return true;
            return false;
        }
    }

    /// <summary>
    /// For a lift or a slope, returns whichever of entry or exit is nearer a_constructorPosition,
    /// and a tie goes to the exit. Any other building uses the position of its component's
    /// transform.
    /// </summary>
    protected Vector3 GetTargetPosition(Vector3 a_constructorPosition, BuildingAspect a_target)
    {
        Vector3 target = (a_target.Controller.BuildingComponent).transform.position;
        if (a_target.Controller.Script is LiftScript)
        {
            LiftScript l = (a_target.Controller.Script as LiftScript);
            float entryDistance = Vector3.Distance(a_constructorPosition, l.Lift.LiftComponent.EntryStation.transform.position);
            float exitDistance = Vector3.Distance(a_constructorPosition, l.Lift.LiftComponent.ExitStation.transform.position);

            if (entryDistance < exitDistance)
            {
                target = l.Lift.LiftComponent.EntryStation.transform.position;
            }
            else
            {
                target = l.Lift.LiftComponent.ExitStation.transform.position;
            }
        }
        else if (a_target.Controller.Script is SlopeScript)
        {
            SlopeScript s = (a_target.Controller.Script as SlopeScript);
            float entryDistance = Vector3.Distance(a_constructorPosition, s.Slope.EntryPosition);
            float exitDistance = Vector3.Distance(a_constructorPosition, s.Slope.ExitPosition);

            if (entryDistance < exitDistance)
            {
                target = s.Slope.EntryPosition;
            }
            else
            {
                target = s.Slope.ExitPosition;
            }
        }

        return target;
    }

    public SaveDataBlock GetSaveData()
    {
        SaveDataBlock result = SaveUtility.AsDataBlock(new WorkAgentSaveData.V1()
        {
            Id = Id,
        });

        return result;
    }

    /// <summary>
    /// Restores only Id; plan, history and current task are not in this block.
    /// </summary>
    public void LoadSaveData(SaveDataBlock a_data)
    {
        WorkAgentSaveData.V1 vDatas = a_data.As<WorkAgentSaveData.V1>();
        Id = vDatas.Id;
    }
}
