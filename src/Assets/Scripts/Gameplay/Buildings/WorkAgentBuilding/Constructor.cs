/*
 * Construction worker agent tied to a lodge building; it plans, chains and runs tasks that move to
 * a construction site, build it and return to the lodge to refill autonomy. The lodge is stored by
 * Guid and resolved lazily, and the agent's speed, autonomy cap and efficiency are all read from
 * it. GetTasksForIntervention simulates the plan by feeding each task's estimated end state into
 * the next task's start. Update advances the current task by elapsed game hours and pulls the next
 * planned step when that task completes.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Constructor : WorkAgent, ITaskMove, ITaskBuild, ITaskWork
{
    public ConstructionSiteAspect Target { get; private set; }

    public Vector3 BasePosition { get; private set; }
    
    /// <summary>
    /// Only the Guid is kept for the lodge, so Base can look the building up again whenever m_base
    /// is null.
    /// </summary>
    [SerializeField]
    private Guid m_baseId;

    [NonSerialized]
    private ConstructorLodgeScript m_base = null;

    /// <summary>
    /// Both checks need an exact distance of zero, so a move task has to place the agent exactly on
    /// the point.
    /// </summary>
    public bool IsOnTarget => Target == null ? false : Vector3.Distance(Position, GetBuildingPosition(Target)) == 0f;
    public bool IsOnBase => Vector3.Distance(Position, BasePosition) == 0f;

    /// <summary>
    /// Looks the lodge up among all buildings on first use and caches it; the result is null if no
    /// building has that Guid or its script is not a lodge.
    /// </summary>
    internal ConstructorLodgeScript Base
    {
        get
        {
            if (m_base == null)
            {
                m_base = Game.BuildingService.Buildings.Find(x => x.Guid == m_baseId)?.Script as ConstructorLodgeScript;
            }

            return m_base;
        }
    }

    public Vector3 Position { get; set; }
    
    public float Autonomy { get; set; }
    public float Speed => Base.RuntimeData.MoveSpeed;
    public float EfficiencyRatio => Base.GameplayData.EfficiencyRatio;
    public float MaxAutonomy => Base.RuntimeData.Autonomy;

    /// <summary>
    /// The agent starts on the lodge with full autonomy taken from the lodge's runtime data.
    /// </summary>
    public Constructor(ConstructorLodgeScript a_base, Guid a_id)
        :base(a_id)
    {
        m_baseId = a_base.BuildingController.Guid;

        BasePosition = a_base.Component.transform.position;
        Position = BasePosition;
        Autonomy = Base.RuntimeData.Autonomy;
        a_base.RuntimeData.OnValueChanged += OnBaseValueChanged;
    }

    ~Constructor()
    {
        Base.RuntimeData.OnValueChanged -= OnBaseValueChanged;
    }

    /// <summary>
    /// Refills autonomy to the lodge's current value only while standing on the lodge, so an agent
    /// out in the field keeps its current autonomy.
    /// </summary>
    private void OnBaseValueChanged(AWorkAgentBuildingScript a_target)
    {
        if (IsOnBase)
        {
            Autonomy = Base.RuntimeData.Autonomy;
        }
    }

    /// <summary>
    /// The current task is advanced with elapsed game-time hours; with no task, a new step is
    /// pulled immediately.
    /// </summary>
    public void Update(float a_deltaTime)
    {
        if (CurrentTask != null)
        {
            CurrentTask.UpdateTask(Game.GameTimeHours.Elapsed);
            if (CurrentTask.GetCompleteRatio() >= 1f)
            {
                DequeueNextStepAndStart();
            }
        }
        else
        {
            DequeueNextStepAndStart();
        }
    }

    /// <summary>
    /// A finished task goes into history before the next planned step replaces it. With an empty
    /// plan and the agent away from the lodge, a non-refill return move is created instead. At the
    /// lodge with nothing planned, CurrentTask stays null.
    /// </summary>
    private void DequeueNextStepAndStart()
    {
        if (Base == null || Base.Component == null)
        {
            Debug.LogError("Base or Base.Component is null");
            return;
        }

        if (CurrentTask != null)
            AddHistoryEntry(CurrentTask);

        CurrentTask = DequeueNextStep();
        if (CurrentTask == null && !IsOnBase)
        {
            CurrentTask = new AgentTaskMoveBase(this, this, Base.Component.transform.position, () =>
            {
                return Base.RuntimeData.Autonomy;
            }, false);
        }

        if (CurrentTask != null)
            CurrentTask.StartTask();
    }

    /// <summary>
    /// Slopes and lifts are reached at their entry position, and other building scripts at their
    /// component transform. Without a building aspect or a recognised script, the result is zero
    /// and an error is logged.
    /// </summary>
    private Vector3 GetBuildingPosition(ConstructionSiteAspect a_constructionSite)
    {
        Vector3 output = Vector3.zero;
        var building = a_constructionSite.Owner.GetAspectOfType<BuildingAspect>();
        if (building == null)
        {
            Debug.LogError($"{a_constructionSite.Owner.Name} has no building aspect. You can't build a site without a building aspect.  Default building position is {output}");
        }
        else if (building.Controller.Script is SlopeScript)
        {
            output = (building.Controller.Script as SlopeScript).Slope.EntryPosition;
        }
        else if (building.Controller.Script is LiftScript)
        {
            output = (building.Controller.Script as LiftScript).Lift.EntryPosition;
        }
        else if (building.Controller.Script is BaseBuildingScript)
        {
            output = (building.Controller.Script as BaseBuildingScript).BuildingComponent.transform.position;
        }
        else
        {
            Debug.LogError($"{building.Controller.Script} is not a regognized building type for constructor. Default building position is {Vector3.zero}");
        }

        return output;
    }

    public AAgentTask<AgentTaskData> GetCurrentTask()
    {
        return GetCurrentTask<AAgentTask<AgentTaskData>>();
    }

    /// <summary>
    /// Builds the tasks for one site without enqueuing them. The start state is the agent's own, or
    /// the estimated end of the last planned or current task, and each new task starts from the
    /// previous task's estimate. When that autonomy is zero or less, a refilling return move is
    /// placed first, so the list holds three tasks instead of two.
    /// </summary>
    public List<AAgentTask<AgentTaskData>> GetTasksForIntervention(BuildingAspect a_target)
    {
        List<AAgentTask<AgentTaskData>> tasks = new List<AAgentTask<AgentTaskData>>();

        AAgentTask<AgentTaskData> lastTask = null;
        AgentTaskData stackData = new AgentTaskData().Fill(this);
        if (!IsFree)
        {
            if (m_plan.Count > 0)
                lastTask = m_plan[m_plan.Count - 1];
            else if (CurrentTask != null)
                lastTask = CurrentTask;
            else
                Debug.LogError($"{nameof(Snowgroomer)} is not free but have no plan and no current step, weird situation");
        }

        if (lastTask != null)
            stackData = lastTask.EstimateEnd();

        if (stackData.Autonomy <= 0)
        {
            var movement = new AgentTaskMoveBase(this, this, Base.BuildingComponent.transform.position, () =>
            {
                return Base.RuntimeData.Autonomy;
            }, true);
            movement.StartData = stackData;
            stackData = movement.EstimateEnd();
            tasks.Add(movement);
            lastTask = movement;
        }

        // The start point is the preceding task's current position, or the agent's own position
        // when no task precedes it.
        var moveStep = new AgentTaskMoveBuilding(this, this, GetTargetPosition(lastTask != null ? lastTask.CurrentData.Position : Position, a_target), a_target);
        moveStep.StartData = stackData;
        stackData = moveStep.EstimateEnd();
        tasks.Add(moveStep);

        var intervention = new ConstructorTaskBuild(this, a_target.Controller.GameElement.GetAspectOfType<ConstructionSiteAspect>());
        intervention.StartData = stackData;
        stackData = intervention.EstimateEnd();
        tasks.Add(intervention);

        return tasks;
    }

    /// <summary>
    /// The site tasks are computed from the estimated end of whatever is already planned, then
    /// appended.
    /// </summary>
    public void EnqueueTasksForIntervention(BuildingAspect a_target)
    {
        EnqueueTasks(GetTasksForIntervention(a_target));

        //If there is an andle waiting on plan of kind AgentTaskMoveBase not refilling, we remove it
        m_plan.RemoveAll(x => x is AgentTaskMoveBase && !(x as AgentTaskMoveBase).IsRefillNeeded);
        // Clearing a non-refill return that is in progress lets the next Update pull the next
        // planned step at once, and the abandoned move is not recorded in history.
        if (CurrentTask != null && CurrentTask is AgentTaskMoveBase && !(CurrentTask as AgentTaskMoveBase).IsRefillNeeded)
            CurrentTask = null;
    }

    /// <summary>
    /// Build step that advances a construction site by elapsed time scaled by the lodge's work
    /// speed and the agent's efficiency.
    /// </summary>
    public class ConstructorTaskBuild : AAgentTaskWork<AgentTaskData> 
    {
        public ConstructionSiteAspect Target;
        public Constructor Builder;

        public ConstructorTaskBuild(Constructor a_reference, ConstructionSiteAspect a_target) 
            : base(a_reference, a_reference)
        {
            Target = a_target;
            Builder = a_reference;
        }

        /// <summary>
        /// For example, 0.5 hours at work speed 2 and efficiency 0.5 advances the site by 0.5.
        /// </summary>
        protected override void OnTaskUpdate(float a_deltaTime)
        {
            Target.Advance(a_deltaTime * Builder.Base.RuntimeData.WorkSpeed * Worker.EfficiencyRatio);
        }

        /// <summary>
        /// Releases the agent from the construction service and clears its target once the site is
        /// finished or gone.
        /// </summary>
        protected override void OnTaskFinish()
        {
            base.OnTaskFinish();
            Game.ConstructionService.UnregisterWorker(Target, Builder);
            Builder.Target = null;
        }

        /// <summary>
        /// A site whose owner is null counts as complete, which ends the task.
        /// </summary>
        public override float GetCompleteRatio()
        {
            if (Target.Owner == null)
            {
                return 1f;
            }
            return Target.ProgressRatio;
        }

        /// <summary>
        /// Building changes neither position nor autonomy in the estimate, so the start state
        /// passes through unchanged.
        /// </summary>
        internal override AgentTaskData EstimateEnd()
        {
            return StartData;
        }
    }
}
