/*
 * Walks the agent at a fixed 2 units per second along Direction, turning it to face that way and
 * holding the walking animation. Direction is used as given, so WalkToward's normalized vector
 * gives exactly 2 while an unnormalized one from Walk scales the speed.
 */
using UnityEngine;
using DORBEDEX;
using DORBEDEX.Unity;

public class WalkingLocomotionControler : IAgentLocomotionControler
{
	Agent m_agent;

	const float WalkingSpeed = 2.0f;

	public Vector2 Direction;

	public AgentLocomotionState LocomotionState { get { return AgentLocomotionState.Walking; } }
	public bool Complete { get { return false; } }

	public WalkingLocomotionControler(Agent agent)
	{
		m_agent = agent;
	}

	public void Start()
	{
	}

	public void Update()
	{

		m_agent.LocomotionSystem.Velocity = Direction * WalkingSpeed;
		// A zero Direction keeps the current facing.
		if (Direction != Vector2.zero)
		{
			m_agent.SetRotation(Quaternion.LookRotation(VectorHelper.FromHorizontal(Direction), Vector3.up));
		}
		m_agent.SetPositionOnTerrain(m_agent.SimulationPosition2D + m_agent.LocomotionSystem.Velocity * Game.SimulationTimeSeconds.Elapsed);

		m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Side, 0);
		m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Speed, 0);
		m_agent.AnimationSystem.SetState(m_agent.AnimationSystem.States.Walking);
	}

	public void End()
	{
	}
}
