/*
 * Models a ski patrol agent based at a hut that travels to visitors and heals them.
 * GetTasksForIntervention plans a chain of tasks, each seeded with the estimated end state of the
 * one before it: an optional refill trip to base when autonomy would run out, a move to the
 * visitor, then the nested heal task. Update advances the current task and, once it reports
 * complete, archives it and starts the next queued step. When nothing is queued it falls back to a
 * trip back to base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Skipatrol : WorkAgent, ITaskWork, ITaskMove
{
	public class SkipatrolTaskHeal : AAgentTaskWork<AgentTaskData>
	{
    public Visitor Target;
    public Skipatrol Healer;
		/// <summary>
		/// Healing time left when the task started; progress is measured against this value.
		/// </summary>
		private float m_startRemainingTime;

		public SkipatrolTaskHeal(Skipatrol a_reference, Visitor a_target)
			: base(a_reference, a_reference)
		{
      Target = a_target;
      Healer = a_reference;
		}
		protected override void OnTaskStart()
		{
			base.OnTaskStart();
			m_startRemainingTime = Target.Health.HealingTimeRemaing;
		}


		protected override void OnTaskUpdate(float a_deltaTime)
		{
			// Healing per tick scales with the hut's work speed and worker efficiency; 0.5 hours
			// at speed 2 and efficiency 0.5 passes 0.5 to Heal.
			Target.Health.Heal(a_deltaTime * Healer.Base.RuntimeData.WorkSpeed * Healer.EfficiencyRatio);
		}

		protected override void OnTaskFinish()
		{
			base.OnTaskFinish();
			Healer.Target = null;
			Target.Health.UnregisterHealer(Healer);
		}

		public override float GetCompleteRatio()
		{
			if(Target == null) return 1f;
			if(Target.Health.HealingTimeRemaing <= 0.0f)
				return 1f;
			// For example, starting with 4 hours left and now having 1 left gives 1 - 1/4 = 0.75.
			return Mathf.Clamp01(1.0f - (Target.Health.HealingTimeRemaing / m_startRemainingTime));
		}

		internal override AgentTaskData EstimateEnd()
		{
			return StartData;
		}
	}

  public Visitor Target
	{
		get;
		private set;
	}

	[NonSerialized] private SkipatrolHutScript m_base;
	[SerializeField] private Guid m_baseId;

	public Vector3 BasePosition
	{
		get; private set;
	}

	public bool IsOnTarget
	{
		get
		{
			if(Target == null) return false;
			return Vector3.Distance(Position, Target.Agent.SimulationPosition3D) == 0f;
		}
	}

	public bool IsOnBase
	{
		get => Vector3.Distance(Position, BasePosition) == 0f;
	}

	internal SkipatrolHutScript Base
	{
		get
		{
			// Resolved lazily from the saved guid because the hut reference itself is not
			// serialized.
			if(m_base == null)
			{
				m_base = Game.BuildingService.Buildings.Find(x => x.Guid == m_baseId).Script as SkipatrolHutScript;
			}
			return m_base;
		}
	}

	public  float EfficiencyRatio => Base.GameplayData.EfficiencyRatio;
	public Vector3 Position
	{
		get;set;
	}
	public float Autonomy
	{
		get;
		set;
	}
	public float Speed => Base.RuntimeData.MoveSpeed;
	public float MaxAutonomy => Base.RuntimeData.Autonomy;

	public Skipatrol(SkipatrolHutScript a_base, Guid a_id)
		: base (a_id)
	{
		m_baseId = a_base.BuildingController.Guid;
		BasePosition = a_base.Component.transform.position;
		Position = BasePosition;
		Autonomy = Base.RuntimeData.Autonomy;
		a_base.RuntimeData.OnValueChanged += OnBaseValueChanged;
	}
	~Skipatrol()
	{
    Base.RuntimeData.OnValueChanged -= OnBaseValueChanged;
	}

	/// <summary>
	/// Autonomy is refreshed from the hut only while the patrol is at base, so a modifier change
	/// mid-trip does not refill it.
	/// </summary>
	private void OnBaseValueChanged(AWorkAgentBuildingScript a_target)
	{
		if(IsOnBase)
		{
			Autonomy = Base.RuntimeData.Autonomy;
		}
	}
	public void Update(float a_deltaTime)
	{
		if(CurrentTask != null)
		{
			CurrentTask.UpdateTask(Game.GameTimeHours.Elapsed);
			if(CurrentTask.GetCompleteRatio() >= 1.0f)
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
		if(Base == null || Base.Component == null)
		{
			Debug.LogError("Base or Base.Component is null");
			return;
		}
		if(CurrentTask != null) AddHistoryEntry(CurrentTask);
		CurrentTask = DequeueNextStep();

		// With nothing queued and the patrol away from base, a return trip starts whose refill
		// amount reads the hut's current autonomy.
		if(CurrentTask == null && !IsOnBase)
		{
			CurrentTask = new AgentTaskMoveBase(this, this, Base.Component.transform.position, () => Base.RuntimeData.Autonomy);
		}

		if(CurrentTask != null) CurrentTask.StartTask();
	}

	public List<AAgentTask<AgentTaskData>> GetTasksForIntervention(Visitor a_target)
	{
    List<AAgentTask<AgentTaskData>> tasks = new List<AAgentTask<AgentTaskData>>();
		AAgentTask<AgentTaskData> lastTask = null;
		AgentTaskData start = new AgentTaskData().Fill(this);
		if(!IsFree)
		{
			if(m_plan.Count > 0)
			{
				lastTask = m_plan[m_plan.Count - 1];
			}
			else if(CurrentTask != null)
			{
				lastTask = CurrentTask;
			}
			else
			{
				Debug.LogError($"{typeof(Snowgroomer).Name} is not free but have no plan and no current step, weird situation");
			}
		}

		if(lastTask != null)
		{
			start = lastTask.EstimateEnd();
		}

		// If autonomy would be used up when this chain begins, a refill trip to base goes first
		// and later estimates start from the end of that trip.
		if(start.Autonomy <= 0)
		{
			AgentTaskMoveBase refill = new AgentTaskMoveBase(this, this, Base.BuildingComponent.transform.position, () => Base.RuntimeData.Autonomy, true);
			refill.StartData = start;
			start = refill.EstimateEnd();
			tasks.Add(refill);
			lastTask = refill;
		}

		AgentTaskMoveVisitor moveStep = new AgentTaskMoveVisitor(this, this, a_target.Agent.SimulationPosition3D, a_target);
		moveStep.StartData = start;
		start = moveStep.EstimateEnd();
		tasks.Add(moveStep);

    SkipatrolTaskHeal taskHeal = new SkipatrolTaskHeal(this, a_target);
		taskHeal.StartData = start;
		start = taskHeal.EstimateEnd();
		tasks.Add(taskHeal);

		return tasks;
	}
	public void EnqueueTasksForIntervention(Visitor a_target)
	{
    EnqueueTasks(GetTasksForIntervention(a_target));
    // After the new tasks are queued, this drops queued and current base trips that are not
    // refills, so the patrol heads to the visitor instead of going home first.
    m_plan.RemoveAll(x => x is AgentTaskMoveBase && !(x as AgentTaskMoveBase).IsRefillNeeded);
		if(CurrentTask != null && CurrentTask is AgentTaskMoveBase && !(CurrentTask as AgentTaskMoveBase).IsRefillNeeded)
		{
			CurrentTask = null;
		}
	}
}
