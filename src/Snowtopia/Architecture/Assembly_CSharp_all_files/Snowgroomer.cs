/*
 * Models a grooming vehicle tied to a warehouse that plans a trip to a slope, grooms it and runs
 * the plan one task at a time. Each Update ticks the current task; once its ratio reaches 1, the
 * task goes to history and the next queued task starts. With an empty queue away from base, the
 * groomer drives home. Planning chains each task's estimated end state into the next task's start
 * and inserts a trip home first when the estimated autonomy is spent. The base is resolved lazily
 * from a stored Guid.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class Snowgroomer : WorkAgent, ITaskMove, ITaskRepair, ITaskWork
{
    /// <summary>
    /// This is only a cache; the Base getter refills it from m_baseId.
    /// </summary>
    [NonSerialized] private SnowgroomerWharehouseScript m_base;
    [SerializeField] private Guid m_baseId;

    public Slope Target { get; private set; }

    public Vector3 BasePosition { get; private set; }

    public bool IsOnTarget
    {
        get
        {
            if (Target == null)
            {
                return false;
            }

            // Uses exact equality, so the groomer counts as arrived only when its position matches
            // exactly, not when it is merely close.
            return Vector3.Distance(Position, Target.EntryPosition) == 0;
        }
    }

    public bool IsOnBase => Vector3.Distance(Position, BasePosition) == 0;

    public float Speed => Base.RuntimeData.MoveSpeed;

    internal SnowgroomerWharehouseScript Base
    {
        get
        {
            if (m_base == null)
            {
                m_base = Game.ResortService.SnowgroomerWharehouse.Find((x) => x.BuildingComponent.Guid == m_baseId);
            }

            return m_base;
        }
    }

    public Vector3 Position { get; set; }
    public float Autonomy { get; set; }

    public float EfficiencyRatio => Base.GameplayData.EfficiencyRatio;

    public float MaxAutonomy => Base.RuntimeData.Autonomy;

    /// <summary>
    /// Quality per hour falls as slope length grows: a work speed of 100 on a 500 m slope gives 0.2
    /// per hour. A null slope gives 0.
    /// </summary>
    public float QualityGainPerHour(Slope a_slope)
    {
        if (a_slope == null)
        {
            return 0;
        }

        return Base.RuntimeData.WorkSpeed / a_slope.GameplayData.Length;
    }

    public Snowgroomer(SnowgroomerWharehouseScript a_base, Guid a_id) : base(a_id)
    {
        m_baseId = a_base.BuildingComponent.Guid;
        BasePosition = a_base.Component.transform.position;
        Position = BasePosition;

        // Starts with full autonomy, read through Base, which finds the warehouse in the resort
        // list by the id set above.
        Autonomy = Base.RuntimeData.Autonomy;

        a_base.RuntimeData.OnValueChanged += OnBaseValueChanged;
    }

    ~Snowgroomer()
    {
        Base.RuntimeData.OnValueChanged -= OnBaseValueChanged;
    }

    /// <summary>
    /// Refills autonomy to the new maximum only while parked at base; a groomer in the field keeps
    /// its current value.
    /// </summary>
    private void OnBaseValueChanged(AWorkAgentBuildingScript a_target)
    {
        if (IsOnBase)
        {
            Autonomy = Base.RuntimeData.Autonomy;
        }
    }

    public void Update(float a_deltaTime)
    {
        if (CurrentTask != null)
        {
            CurrentTask.UpdateTask(Game.GameTimeHours.Elapsed);

            // Finishing a task and starting the next one happen in the same tick, and while idle
            // each tick tries to dequeue a task.
            if (CurrentTask.GetCompleteRatio() >= 1)
            {
                DequeueNextStepAndStart();
            }
        }
        else
        {
            DequeueNextStepAndStart();
        }
    }

    private void DequeueNextStepAndStart()
    {
        // Without a base there is no home position, so the step is skipped and retried on the next
        // tick.
        if (Base == null || Base.Component == null)
        {
            Debug.LogError("Base or Base.Component is null");
            return;
        }

        if (CurrentTask != null)
        {
            AddHistoryEntry(CurrentTask);
        }

        CurrentTask = DequeueNextStep();

        // An empty queue away from base falls back to a move home. At base the groomer stays idle
        // with no task.
        if (CurrentTask == null && !IsOnBase)
        {
            CurrentTask = new AgentTaskMoveBase(this, this, Base.Component.transform.position, () => Base.RuntimeData.Autonomy);
        }

        if (CurrentTask != null)
        {
            CurrentTask.StartTask();
        }
    }

    public void EnqueueTaskForIntervention(Slope a_target)
    {
        EnqueueTasks(GetTasksForIntervention(a_target));

        // clean time left
        m_plan.RemoveAll(x => x is AgentTaskMoveBase && !(x as AgentTaskMoveBase).IsRefillNeeded);
        if (CurrentTask != null && CurrentTask is AgentTaskMoveBase && !(CurrentTask as AgentTaskMoveBase).IsRefillNeeded)
        {
            CurrentTask = null;
        }

        Target = a_target;
        // Registers with the slope's controller; the groom task unregisters when it finishes.
        Target.GameplayController.RegisterAgent(this);
    }

    /// <summary>
    /// Builds the plan without queuing it. Estimation starts from the groomer's present state, or
    /// from the estimated end of the last queued or current task when busy, so new work chains
    /// after existing work.
    /// </summary>
    public List<AAgentTask<AgentTaskData>> GetTasksForIntervention(Slope a_target)
    {
        BuildingAspect targetBuildingAspect = a_target.BuildingController.GameElement.GetAspectOfType<BuildingAspect>();

        List<AAgentTask<AgentTaskData>> temptPlan = new List<AAgentTask<AgentTaskData>>();

        AAgentTask<AgentTaskData> lastTask = null;
        AgentTaskData currentData = new AgentTaskData().Fill(this);

        if (IsFree == false)
        {
            if (m_plan.Count > 0)
            {
                lastTask = m_plan[m_plan.Count - 1];
            }
            else if (CurrentTask != null)
            {
                lastTask = CurrentTask;
            }
            else
            {
                Debug.LogError(nameof(Snowgroomer) +
                               " is not free but have no plan and no current step, weird situation");
            }
        }

        if (lastTask != null)
        {
            currentData = lastTask.EstimateEnd();
        }

        // When the chained autonomy is at or below zero, a refill trip home goes first and its end
        // state feeds the move.
        if (currentData.Autonomy <= 0)
        {
            AgentTaskMoveBase returnToHome = new AgentTaskMoveBase(this, this, Base.BuildingComponent.transform.position,
                () => Base.RuntimeData.Autonomy, true);
            returnToHome.StartData = currentData;
            currentData = returnToHome.EstimateEnd();

            temptPlan.Add(returnToHome);
            lastTask = returnToHome;
        }

        // The target point is computed from the last task's CurrentData position, or from the
        // groomer's own position when no task precedes.
        var moveTo = new AgentTaskMoveBuilding(this, this, GetTargetPosition(lastTask != null ? lastTask.CurrentData.Position : Position, targetBuildingAspect),
            targetBuildingAspect);

        moveTo.StartData = currentData;
        currentData = moveTo.EstimateEnd();

        temptPlan.Add(moveTo);

        var taskGroom = new SnowgroomerTaskGroom(this, a_target);
        taskGroom.StartData = currentData;
        currentData = taskGroom.EstimateEnd();

        temptPlan.Add(taskGroom);

        return temptPlan;
    }

    public class SnowgroomerTaskGroom : AAgentTaskWork<AgentTaskData>
    {
        public Slope Slope;
        public DurabilityAspect Target;
        public Snowgroomer Snowgroomer;
        private float m_startDurabilityNormalized;

        public SnowgroomerTaskGroom(Snowgroomer a_reference, Slope a_target) : base(a_reference, a_reference)
        {
            Slope = a_target;
            Snowgroomer = a_reference;
            Target = Slope.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>();
        }

        protected override void OnTaskStart()
        {
            base.OnTaskStart();

            m_startDurabilityNormalized = Target.DurabilityNormalized;
        }

        protected override void OnTaskUpdate(float a_deltaTime)
        {
            // Repair per tick is efficiency × quality per hour × elapsed hours, so 0.5 × 0.2 × 2
            // gives 0.2 durability.
            Target.Repair(Snowgroomer.EfficiencyRatio * Snowgroomer.QualityGainPerHour(Slope) * a_deltaTime);
        }

        protected override void OnTaskFinish()
        {
            base.OnTaskFinish();

            Slope.GameplayController.UnregisterAgent();
            Game.DurabilityService.UnregisterWorker(Target, Snowgroomer);

            Snowgroomer.Target = null;
        }

        /// <summary>
        /// Returns 1 when the slope is gone, no repair target is set (-1) or durability is already
        /// above the target. Otherwise it returns the share of the gap closed since start: start
        /// 0.2, target 0.8 and current 0.5 give 0.5.
        /// </summary>
        public override float GetCompleteRatio()
        {
            if (Target.Owner == null)
            {
                return 1;
            }

            if (Target.RepairTargetNormalized == -1)
            {
                return 1;
            }

            if (Target.DurabilityNormalized > Target.RepairTargetNormalized)
            {
                return 1;
            }

            float returnValue = (Target.DurabilityNormalized - m_startDurabilityNormalized) /
                                (Target.RepairTargetNormalized - m_startDurabilityNormalized);
            return returnValue;
        }

        /// <summary>
        /// Grooming is estimated to change nothing, so the end data equals the start data.
        /// </summary>
        internal override AgentTaskData EstimateEnd()
        {
            return StartData;
        }
    }

}
