/*
 * Keeps a standing agent still: each tick it zeroes the side and speed animation parameters and
 * holds the idle animation state, without touching position or Velocity.
 */
using UnityEngine;
using DORBEDEX;

public class IdleLocomotionControler : IAgentLocomotionControler
{
	Agent m_agent;

	public AgentLocomotionState LocomotionState { get { return AgentLocomotionState.Idle; } }
	public bool Complete { get { return false; } }

	public IdleLocomotionControler(Agent agent)
	{
		m_agent = agent;
	}

	public void Start()
	{
	}

	public void Update()
	{
		m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Side, 0);
		m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Speed, 0);
		m_agent.AnimationSystem.SetState(m_agent.AnimationSystem.States.Idle);
	}

	public void End()
	{
	}
}
