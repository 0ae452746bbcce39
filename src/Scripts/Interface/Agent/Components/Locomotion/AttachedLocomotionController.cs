/*
 * Puts an agent under an attachment target's control: the target is told when the agent attaches
 * and detaches and moves and animates it every tick, while a null Target turns all three steps
 * into no-ops.
 */
using UnityEngine;

public class AttachedLocomotionControler : IAgentLocomotionControler
{
	public IAgentAttachementTarget Target;
	Agent m_agent;

	public AgentLocomotionState LocomotionState { get { return AgentLocomotionState.Attached; } }
	public bool Complete { get { return false; } }

	public AttachedLocomotionControler(Agent agent)
	{
		m_agent = agent;
	}

	public void Start()
	{
		if (Target == null)
			return;
		Target.NotifyAgentAttached(m_agent);
	}

	public void Update()
	{
		if (Target == null)
			return;
		Target.UpdateAgentTransformAndAnimation();
	}

	public void End()
	{
		if (Target == null)
			return;
		Target.NotifyAgentDettached();
	}
}
