/*
 * Mechanic agent of a mechanic workshop that moves to lifts and repairs their durability.
 * EnqueueTaskForIntervention plans a chain of tasks: an optional refill trip to base when
 * estimated autonomy is used up, a move to the lift's building entry, then a repair. Each task's
 * start data is the estimated end of the one before it. Pending trips home that need no refill are
 * then dropped. Update, called by the workshop each tick, advances the current task and starts the
 * next one; if nothing is queued and the mechanic is away, it is sent back to base. Speed,
 * autonomy and work rate come from the workshop's runtime data through a lazily resolved Base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mechanic : WorkAgent, ITaskMove, ITaskRepair, ITaskWork
{
    #region Members
    /// <summary>
    /// Not serialized; Base rebuilds it from m_baseId.
    /// </summary>
    [NonSerialized]
    MechanicWorkshopScript m_base;
    [SerializeField]
    System.Guid m_baseId;
    #endregion

    #region Properties
    /// <summary>
    /// Set when an intervention is enqueued and cleared when its repair task finishes.
    /// </summary>
    public Lift Target { get; private set; }

    public Vector3 BasePosition { get; private set; }

    public bool IsOnTarget 
    {
        get
        {
            if (Target == null)
                return false;
            // Exact comparison: true only when the position equals the entry point, with no
            // tolerance.
            return Vector3.Distance(Position, Target.EntryPosition) == 0f;
        }
    }

    public bool IsOnBase 
    {
        get
        {
            // Like IsOnTarget, this requires an exact match with the base position.
            return Vector3.Distance(Position, BasePosition) == 0f;
        }
    }

    public float Speed { get { return Base.RuntimeData.MoveSpeed; } }

    internal MechanicWorkshopScript Base
    {
        get
        {
            // Looks up the workshop by GUID in the resort service list. A miss leaves m_base null,
            // and the lookup is retried on the next access.
            if (m_base == null)
                m_base = Game.ResortService.MechanicWorkshop.Find(x => x.BuildingComponent.Guid == m_baseId);
            return m_base;
        }
    }

    #region ITaskMove Properties

    public Vector3 Position { get; set; }

    #endregion

    #region ITaskRepair / ITaskWork Properties
    
    /// <summary>
    /// Remaining autonomy, which is reset to the workshop's autonomy while the mechanic is at base.
    /// </summary>
    public float Autonomy { get; set; }

    #endregion

    #region Repair Properties

    public float EfficiencyRatio
    {
        get {
            return Base.GameplayData.EfficiencyRatio;
        }
    }

    public float MaxAutonomy { get { return Base.RuntimeData.Autonomy; } }

    #endregion

    #endregion

    #region Methods

    #region Repair Methods

    public float QualityGainPerHour(Lift a_lift)
    {
        if (a_lift == null)
            return 0;
        // Workshop work speed spread over the lift length. For example, 100 over a 200 m lift
        // gives 0.5 per game hour; a null lift gives 0.
        return Base.RuntimeData.WorkSpeed / a_lift.GameplayData.Length;
    }

    #endregion

    public Mechanic(MechanicWorkshopScript a_base, System.Guid a_id) : base(a_id)
    {
        // m_baseId must be set before Base is read below. Base finds the workshop only if it is
        // already registered with the resort service.
        m_baseId = a_base.BuildingComponent.Guid;
        BasePosition = a_base.Component.transform.position;
        Position = BasePosition;
        Autonomy = Base.RuntimeData.Autonomy;
        // Subscribes on a_base directly; the finalizer removes the subscription through Base.
        a_base.RuntimeData.OnValueChanged += OnBaseValueChanged;
    }
    ~Mechanic()
    {
        Base.RuntimeData.OnValueChanged -= OnBaseValueChanged;
    }

    void OnBaseValueChanged(AWorkAgentBuildingScript a_target)
    {
        // Autonomy follows a changed maximum only while the mechanic is at base; a mechanic in the
        // field keeps its current value.
        if (IsOnBase)
        {
            Autonomy = Base.RuntimeData.Autonomy;
            return;
        }
    }

    public void Update(float a_deltaTime)
    {
        if (CurrentTask != null)
        {
            // Advanced by Game.GameTimeHours.Elapsed. On completion, the next step starts in the
            // same tick.
            CurrentTask.UpdateTask(Game.GameTimeHours.Elapsed);
            if (CurrentTask.GetCompleteRatio() >= 1)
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
        #region Check if on base
        // When nothing is left to do and the mechanic is away from base, a non-refill trip home is
        // created. Its autonomy function reads the current maximum at the time it is called.
        if (CurrentTask == null && !IsOnBase)
        {
            CurrentTask = new AgentTaskMoveBase(this, this, Base.Component.transform.position,
                () => { return Base.RuntimeData.Autonomy; }, false);
        }
        #endregion
        if (CurrentTask != null)
        {
            CurrentTask.StartTask();
        }
    }

    /// <summary>
    /// Ask the mechanic to do the intervention
    /// </summary>
    public void EnqueueTaskForIntervention(Lift a_target)
    {
        this.EnqueueTasks(GetTasksForIntervention(a_target));

        #region Clean tasks
        // Queued or running trips home that need no refill are dropped, while refill trips are
        // kept. Once CurrentTask is cleared, the next Update dequeues a new task without archiving
        // anything.
        this.m_plan.RemoveAll(x => x is AgentTaskMoveBase && !(x as AgentTaskMoveBase).IsRefillNeeded);
        if (CurrentTask != null && CurrentTask is AgentTaskMoveBase && !(CurrentTask as AgentTaskMoveBase).IsRefillNeeded)
            CurrentTask = null;
        #endregion

        #region Create interventions tasks
        Target = a_target;
        // The lift is told an agent is coming; the repair task calls UnregisterAgent when it
        // finishes.
        Target.GameplayController.RegisterAgent(this);
        #endregion
    }

    public List<AAgentTask<AgentTaskData>> GetTasksForIntervention(Lift a_target)
    {
        BuildingAspect buildingAspect = a_target.BuildingController.GameElement.GetAspectOfType<BuildingAspect>();
        List<AAgentTask<AgentTaskData>> tasks = new List<AAgentTask<AgentTaskData>>();
        AAgentTask<AgentTaskData> lastTask = null;
        AgentTaskData endData = new AgentTaskData().Fill(this);
        #region Estimate end task data
        // A busy mechanic plans from the end of its last queued task, or from its current task if
        // the queue is empty. A free mechanic plans from its present data.
        if (!IsFree)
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
                Debug.LogError(typeof(Snowgroomer).Name + " is not free but have no plan and no current step, weird situation");
            }
        }
        if (lastTask != null)
        {
            endData = lastTask.EstimateEnd();
        }
        #endregion

        #region Refill ?
        // If the estimated autonomy at this point is 0 or less, a refill trip to base is inserted
        // first, and the following tasks start from that trip's estimated end.
        if (endData.Autonomy <= 0)
        {
            AgentTaskMoveBase taskRefill = new AgentTaskMoveBase(this, this, Base.BuildingComponent.transform.position,
                () => { return Base.RuntimeData.Autonomy; }, true);
            taskRefill.StartData = endData;
            //Previous task end = current task start
            endData = taskRefill.EstimateEnd();
            tasks.Add(taskRefill);
            lastTask = taskRefill;
        }
        #endregion

        #region Move to building entry

        // The path starts from the last task's CurrentData position, or from the mechanic's own
        // position when there is no last task.
        AgentTaskMoveBuilding taskMove =
            new AgentTaskMoveBuilding(this, this, GetTargetPosition(lastTask != null ? lastTask.CurrentData.Position : Position, buildingAspect), buildingAspect);
        taskMove.StartData = endData;
        //Previous task end = current task start
        endData = taskMove.EstimateEnd();
        tasks.Add(taskMove);
        lastTask = taskMove;

        #endregion

        #region Repair the building
        MechanicTaskRepair taskWork = new MechanicTaskRepair(this, a_target);
        taskWork.StartData = endData;
        //Previous task end = current task start
        endData = taskWork.EstimateEnd();
        tasks.Add(taskWork);
        #endregion

        return tasks;
    }

    #endregion

    #region Classes

    /// <summary>
    /// Repairs the lift's DurabilityAspect until it reaches the repair target.
    /// </summary>
    public class MechanicTaskRepair : AAgentTaskWork<AgentTaskData>
    {
        public Lift Lift;
        public Mechanic Mechanic;
        public DurabilityAspect Target;

        float m_startDurabilityNormalized;

        public MechanicTaskRepair(Mechanic a_reference, Lift a_target) : base(a_reference, a_reference)
        {
            this.Lift = a_target;
            this.Mechanic = a_reference;
            this.Target = this.Lift.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>();
        }

        protected override void OnTaskStart()
        {
            base.OnTaskStart();
            
            // Start durability is taken when the task starts, so the ratio measures only this
            // repair.
            m_startDurabilityNormalized = this.Target.DurabilityNormalized;
        }

        protected override void OnTaskUpdate(float a_deltaTime)
        {
            // Amount per tick equals efficiency × quality gain per hour × delta, e.g. 0.5 × 0.5 ×
            // 2 hours = 0.5.
            this.Target.Repair(this.Mechanic.EfficiencyRatio * this.Mechanic.QualityGainPerHour(this.Lift) * a_deltaTime);
        }

        protected override void OnTaskFinish()
        {
            base.OnTaskFinish();

            this.Lift.GameplayController.UnregisterAgent();
            Game.DurabilityService.UnregisterWorker(this.Target, this.Mechanic);
            // The mechanic's Target is cleared without checking which lift it points to.
            this.Mechanic.Target = null;
        }

        public override float GetCompleteRatio()
        {
            if (this.Target.Owner == null)
                return 1f;
            // Safety check : no repair target is set
            if (this.Target.RepairTargetNormalized == -1f)
                return 1f;
            // Once durability passes the target, the task reports that it is done.
            if (this.Target.DurabilityNormalized > this.Target.RepairTargetNormalized)
                return 1f;

            // For example, start 0.2, target 0.8 and current 0.5 give 0.3 / 0.6 = 0.5.
            float progress = Target.DurabilityNormalized - m_startDurabilityNormalized;
            float total = Target.RepairTargetNormalized - m_startDurabilityNormalized; ;
            return progress / total;
        }

        internal override AgentTaskData EstimateEnd()
        {
            // The repair is estimated to leave position and autonomy unchanged, so any following
            // tasks plan from the same data.
            return StartData;
        }
    }

    #endregion
}
