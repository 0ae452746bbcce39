/*
 * Lets a camera follow an agent by reporting its simulation position and a fixed preferred
 * distance of 2.
 */
using UnityEngine;

public class AgentCameraTarget : ICameraTarget
{
	Agent m_agent;

	public Vector3 Position { get { return m_agent.SimulationPosition3D; } }
	public float PreferredDistance { get { return 2; } }

	public AgentCameraTarget(Agent agent)
	{
		m_agent = agent;
	}
}
