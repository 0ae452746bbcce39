/*
 * Drives one agent's movement by keeping at most one locomotion controller active in a
 * SingleUpdatableSystem, chosen from walking, simple skiing, attached, falling and idle instances
 * built once in the constructor. Command methods swap the active controller through
 * StartUpdatable. Idle, Walk, WalkToward and both Ski overloads return early while the falling
 * controller is active, so a fall blocks them until it ends. Update ticks the active controller,
 * ends a finished fall, then reports any change of state. The public Velocity field is shared
 * state that the controllers read and write through the agent, and it is saved along with whether
 * the agent is falling.
 */
using System;
using UnityEngine;
using DORBEDEX.Unity;

public class AgentLocomotionSystem
{
	public AgentLocomotionSystem(Agent agent)
	{
		m_agent = agent;
		m_animUpdatableSystem = new SingleUpdatableSystem<IAgentLocomotionControler>();

		m_walkingControler = new WalkingLocomotionControler(m_agent);
		m_skiingControler = new SkiingLocomotionControlerSimple(m_agent);
		m_attachedControler = new AttachedLocomotionControler(m_agent);
		m_fallingControler = new FallingLocomotionControler(m_agent);
		m_idleControler = new IdleLocomotionControler(m_agent);

		// Starts in the walking controller with its default zero Direction, so the agent reports
		// Walking but stays in place until a command arrives.
		m_animUpdatableSystem.StartUpdatable(m_walkingControler);
	}

	public event Action<Agent, AgentLocomotionState> OnStateChanged;

	public Vector2 Velocity;
	public AgentLocomotionState LocomotionState
	{
		get
		{
			if (m_animUpdatableSystem.Updatable != null)
				return m_animUpdatableSystem.Updatable.LocomotionState;
			else
				return AgentLocomotionState.Idle;
		}
	}

	public void Update()
	{
		m_animUpdatableSystem.Update();

		// Checked after the tick so a fall whose get-up clip finished during this Update ends in
		// the same frame and is reported just below.
		if (m_animUpdatableSystem.Updatable == m_fallingControler)
		{
			if (m_fallingControler.Complete)
			{
				this.GetUpImmediatly();
			}
		}

		// m_previousLocomotionState starts at the enum's default value, so the first Update raises
		// the event whenever the starting state differs from it; the event fires after the
		// controller has run, never at the moment a command switches controllers.
		if (m_previousLocomotionState != LocomotionState)
		{
			if (OnStateChanged != null)
				OnStateChanged(m_agent, LocomotionState);
			m_previousLocomotionState = LocomotionState;
		}
	}

	public void End()
	{
		m_animUpdatableSystem.EndCurrent();
	}

	public void Idle()
	{
		if (m_animUpdatableSystem.Updatable == m_fallingControler)
			return;

		m_animUpdatableSystem.StartUpdatable(m_idleControler);
	}

	public void Walk(Vector2 direction)
	{
		if (m_animUpdatableSystem.Updatable == m_fallingControler)
			return;

		m_walkingControler.Direction = direction;
		m_animUpdatableSystem.StartUpdatable(m_walkingControler);
	}

	public bool WalkToward(Vector2 goal)
	{
		if (m_animUpdatableSystem.Updatable == m_fallingControler)
			return false;

		// When the agent already stands on the goal the length is 0, Direction stays zero and the
		// division is skipped, so it stands still.
		m_walkingControler.Direction = goal - m_agent.SimulationPosition2D;
		float length = m_walkingControler.Direction.magnitude;
		if (length != 0)
			m_walkingControler.Direction /= length;

		m_animUpdatableSystem.StartUpdatable(m_walkingControler);

		// Uses the distance before this step, e.g. a goal 3 units away returns true while walking
		// is still started; returns false only while falling or when farther than 4.
		const float k_minDistanceFromTarget = 4; //If the agent is close to the target, let him skip the last part.
		return (length < k_minDistanceFromTarget) ? true : false;
	}

	public void SkiForceReset(Slope slope, float targetTime)
	{
		// Once the skiing controller has ended its Slope is null, so Ski sees any slope as new and
		// re-samples progress from the agent's position; ending a fall here also lifts Ski's
		// falling guard.
		m_animUpdatableSystem.EndCurrent();
		this.Ski(slope, targetTime);
	}

	public bool Ski(Slope slope, float targetTime)
	{
		if (m_animUpdatableSystem.Updatable == m_fallingControler)
			return false;

		// TargetTime is only taken on a restart, so a new targetTime for the current slope is
		// ignored; the result is whether curve progress has reached TargetTime.
		if (m_animUpdatableSystem.Updatable != m_skiingControler || m_skiingControler.Slope != slope)
		{
			m_skiingControler.Slope = slope;
			m_skiingControler.TargetTime = targetTime;

			m_animUpdatableSystem.StartUpdatable(m_skiingControler);
		}

		return m_skiingControler.TargetReach;
	}
	public void Ski(Vector2 newPosition)
	{
		if (m_animUpdatableSystem.Updatable == m_fallingControler)
			return;

		Vector2 direction = newPosition - m_agent.SimulationPosition2D;
		Quaternion rotation = Quaternion.identity;
		if (direction != Vector2.zero && !float.IsNaN(direction.x) && !float.IsNaN(direction.y))
		{
			rotation = Quaternion.LookRotation(VectorHelper.FromHorizontal(direction), Vector3.up);
		}
		m_agent.SetPositionOnTerrain(newPosition);
		m_agent.SetRotation(rotation);

		m_animUpdatableSystem.StartUpdatable(m_skiingControler);
	}

	public void Fall()
	{
		m_animUpdatableSystem.StartUpdatable(m_fallingControler);
	}

	public void GetUp()
	{
		// Only starts the get-up animation and timer; the fall ends in Update once the get-up clip
		// has played for its full length.
		if (m_animUpdatableSystem.Updatable == m_fallingControler)
			m_fallingControler.TriggerGetUp();
	}

	public void GetUpImmediatly()
	{
		m_animUpdatableSystem.EndCurrent();
	}

	public void AttachTo(IAgentAttachementTarget target)
	{
		m_attachedControler.Target = target;
		m_animUpdatableSystem.StartUpdatable(m_attachedControler);
	}

	public void Dettach()
	{
		this.Idle();
	}

	public void Teleport(Vector2 position)
	{
		m_agent.SetPositionOnTerrain(position);
		this.Idle();
	}

	public void Teleport(Vector2 position, Vector2 facingDirection)
	{
		Quaternion rotation = Quaternion.identity;
		if (facingDirection != Vector2.zero && !float.IsNaN(facingDirection.x) && !float.IsNaN(facingDirection.y))
		{
			rotation = Quaternion.LookRotation(VectorHelper.FromHorizontal(facingDirection), Vector3.up);
		}

		m_agent.SetPositionOnTerrain(position);
		m_agent.SetRotation(rotation);
		this.Idle();
	}

	SingleUpdatableSystem<IAgentLocomotionControler> m_animUpdatableSystem;
	AttachedLocomotionControler m_attachedControler;
	WalkingLocomotionControler m_walkingControler;
	IdleLocomotionControler m_idleControler;
	FallingLocomotionControler m_fallingControler;
	SkiingLocomotionControlerSimple m_skiingControler;

	Agent m_agent;

    AgentLocomotionState m_previousLocomotionState;
	#region save and load

	public SaveDataBlock GetSaveData()
	{
		// Walking direction, slope progress and attachment are not saved.
		LocomotionData.V1 lv_data = new LocomotionData.V1()
		{
			Velocity = this.Velocity,
			IsFallen = m_animUpdatableSystem.Updatable == m_fallingControler,
		};
		return lv_data.AsDataBlock();
	}

	public void LoadSaveData(SaveDataBlock a_data)
	{
		LocomotionData.V1 lv_data = a_data.As<LocomotionData.V1>();
		this.Velocity = lv_data.Velocity;
		// Only a fall is restored; otherwise the currently active controller is kept.
		if (lv_data.IsFallen)
			m_animUpdatableSystem.StartUpdatable(m_fallingControler);
	}
	#endregion save and load
}
