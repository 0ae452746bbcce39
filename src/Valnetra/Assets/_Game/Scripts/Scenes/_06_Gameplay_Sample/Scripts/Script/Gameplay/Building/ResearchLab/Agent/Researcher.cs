/*
 * A research lab worker agent. EnqueueTaskForIntervention plans a single research task for a
 * ResearchItem. Update is called each tick: it advances the current task and, once that task
 * reports completion or when none is running, archives it and starts the next queued one. While
 * running, the task feeds research points to the research service at the lab's work speed times
 * its worker efficiency. When it finishes, it unregisters the researcher and clears its Target.
 * The owning lab is stored as a GUID and resolved lazily through the resort service.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Researcher : WorkAgent, ITaskResearch, ITaskWork
{
    #region Members

    /// <summary>
    /// Not serialized; Base rebuilds it from m_baseId when needed.
    /// </summary>
    [NonSerialized]
    ResearchLabScript m_base;
    [SerializeField]
    System.Guid m_baseId;
    public ResearchItem Target;

    #endregion

    #region Properties

    public float EfficiencyRatio
    {
        get {
            // Lab work speed scaled by worker efficiency, e.g. 10 × 0.5 = 5 points per game hour.
            return Base.RuntimeData.WorkSpeed * Base.GameplayData.EfficiencyRatio;
        }
    }
    
    internal ResearchLabScript Base
    {
        get
        {
            // A failed lookup leaves m_base null, and the lookup is retried on the next access.
            if (m_base == null)
                m_base = Game.ResortService.ResearchLab.Find(x => x.BuildingComponent.Guid == m_baseId);
            return m_base;
        }
    }
    #endregion

    public Researcher(ResearchLabScript a_base, System.Guid a_id) : base(a_id)
    {
        m_baseId = a_base.BuildingComponent.Guid;
    }

    #region Methods

    public void Update(float a_deltaTime)
    {
        if (CurrentTask != null)
        {
            AAgentTask<AgentTaskData> step = CurrentTask;
            // The task is advanced by Game.GameTimeHours.Elapsed. When it completes, the next step
            // starts in the same tick.
            step.UpdateTask(Game.GameTimeHours.Elapsed);
            if (step.GetCompleteRatio() >= 1)
            {
                DequeueNextStepAndStart();
                return;
            }
            return;
        }
        DequeueNextStepAndStart();
        return;
    }

    void DequeueNextStepAndStart()
    {
        // If there is no base, the current task is kept as it is and nothing is dequeued.
        if (Base == null || Base.Component == null)
        {
            Debug.LogError("Base or Base.Component is null");
            return;
        }
        if (CurrentTask != null)
        {
            // The finished task is recorded in the history before it is replaced.
            AddHistoryEntry(CurrentTask);
        }
        CurrentTask = DequeueNextStep();
        if (CurrentTask != null)
        {
            CurrentTask.StartTask();
        }
    }

    public void StopResearch()
    {
        StopCurrentTask();
    }

    /// <summary>
    /// Ask the researcher to do the intervention if the tasks could be enqueued
    /// </summary>
    public void EnqueueTaskForIntervention(ResearchItem a_target)
    {
        // Target is set only when EnqueueTasks accepts the planned tasks.
        if (EnqueueTasks(GetTasksForIntervention(a_target)))
        {
            Target = a_target;
        }
    }

    public List<AAgentTask<AgentTaskData>> GetTasksForIntervention(ResearchItem a_target)
    {
        List<AAgentTask<AgentTaskData>> tasks = new List<AAgentTask<AgentTaskData>>();
        // Planning starts from a snapshot of the researcher's current data, which becomes the
        // research task's start data.
        AgentTaskData endData = new AgentTaskData().Fill(this);

        ResearcherTaskResearch taskWork = new ResearcherTaskResearch(this, a_target);
        taskWork.StartData = endData;
        //Previous task end = current task start
        endData = taskWork.EstimateEnd();
        tasks.Add(taskWork);
        return tasks;
    }

    #endregion

    #region Classes

    public class ResearcherTaskResearch : AAgentTaskWork<AgentTaskData>
    {
        public Researcher Researcher;

        ResearchItem Research;
        float m_startProgress;

        public ResearcherTaskResearch(Researcher a_reference, ResearchItem a_research) : base(a_reference, a_reference)
        {
            Research = a_research;
            Researcher = a_reference;
            // Progress is captured when the task is built, not when it starts, so the completion
            // ratio counts from the moment it was enqueued.
            m_startProgress = a_research.Progress;
        }

        protected override void OnTaskStart()
        {
            base.OnTaskStart();
        }

        protected override void OnTaskUpdate(float a_deltaTime)
        {
            // Points produced this tick equal EfficiencyRatio × delta hours.
            Game.ResearchService.ProduceResearch(Research, Researcher.EfficiencyRatio * a_deltaTime);
        }

        protected override void OnTaskFinish()
        {
            base.OnTaskFinish();

            Game.ResearchService.UnregisterWorker(Research, Researcher);
            // Target is cleared only if it still points at this research.
            if (Researcher.Target == Research)
                Researcher.Target = null;
        }

        public override float GetCompleteRatio()
        {
            if (Research == null)
                return 1f;
            if (Research.IsComplete)
                return 1f;

            // Fraction of the remaining cost completed since the start. For example, start 20,
            // cost 100 and progress 60 give 40 / 80 = 0.5.
            float progress = Research.Progress - m_startProgress;
            float total = Research.Researchable.Cost - m_startProgress;
            return progress / total;
        }

        internal override AgentTaskData EstimateEnd()
        {
            return StartData;
        }
    }

    #endregion
}
