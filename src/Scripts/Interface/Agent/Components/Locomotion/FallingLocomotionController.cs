/*
 * Handles a fallen agent: Start switches to the falling animation and sets fall sound parameters,
 * Update slides the agent to a stop with friction, and TriggerGetUp starts the getting-up
 * animation and a timer. Once that timer reaches the get-up clip's length, Complete turns true,
 * which AgentLocomotionSystem.Update uses to end the fall.
 */
using Sirenix.Serialization;
using UnityEngine;

public class FallingLocomotionControler : IAgentLocomotionControler
{
	Agent m_agent;
	bool m_startGetup;
	float m_getupTime;

	public AgentLocomotionState LocomotionState { get { return AgentLocomotionState.Falling; } }
	public bool Complete { get; set; }

	public FallingLocomotionControler(Agent agent)
	{
		m_agent = agent;
	}

	public void Start()
	{
		m_startGetup = false;
		this.Complete = false;
		m_getupTime = 0.0f;

		m_agent.AnimationSystem.SetState(m_agent.AnimationSystem.States.Falling);
		if (m_agent.AudioComponent != null)
		{
			float fallSpeed = 0;
			// The fall sound level follows simulation speed: 0 when not above 0, 1 below 1.5, 2
			// below 2.5, otherwise 3; e.g. speed 2 gives 2.
			if (Game.SimulationTimeSeconds.Speed > 0)
			{
				if (Game.SimulationTimeSeconds.Speed < 1.5f)
				{
					fallSpeed = 1;
				}
				else if (Game.SimulationTimeSeconds.Speed < 2.5f)
				{
					fallSpeed = 2;
				}
				else
				{
					fallSpeed = 3;
				}
			}

			if (m_agent.AudioComponent.SkiierEmitter.IsPlaying())
			{
				m_agent.AudioComponent.SkiierEmitter.SetParameter("SkierGettingUp", 0);
				m_agent.AudioComponent.SkiierEmitter.SetParameter("SkierFalling", fallSpeed);
			}
			else
			{
				m_agent.AudioComponent.SkiierEmitter.PrepareToPlay();
				m_agent.AudioComponent.SkiierEmitter.SetParameter("SkierGettingUp", 0);
				m_agent.AudioComponent.SkiierEmitter.SetParameter("SkierFalling", fallSpeed);
				m_agent.AudioComponent.SkiierEmitter.StartInstance();
			}
		}
	}

	public void Update()
	{
		const float frictionFactor = 0.8f;
		// Keeps 0.2 to the power of elapsed seconds of the velocity, so damping does not depend on
		// frame rate: one second keeps 20%, half a second about 45%.
		float frictionCoeff = Mathf.Pow(1.0f - frictionFactor, Game.SimulationTimeSeconds.Elapsed);
		m_agent.LocomotionSystem.Velocity *= frictionCoeff;
		Vector2 nextPosition = m_agent.SimulationPosition2D + m_agent.LocomotionSystem.Velocity * Game.SimulationTimeSeconds.Elapsed;
		m_agent.SetPositionOnTerrain(nextPosition);

		// The timer only runs after TriggerGetUp; before that the agent stays down and Complete
		// stays false.
		if (m_startGetup)
		{
			m_getupTime += Game.SimulationTimeSeconds.Elapsed;

			AnimationClip getupClip = m_agent.Visitor.Profile.AnimationResources.GettingUpClip;
			if (m_getupTime >= getupClip.length)
			{
				this.Complete = true;
				return;
			}
		}
	}

	public void End() { }

	public void TriggerGetUp()
	{
		m_startGetup = true;
		m_agent.AnimationSystem.SetState(m_agent.AnimationSystem.States.GettingUp);
		if (m_agent.AudioComponent != null)
		{
			if (m_agent.AudioComponent.SkiierEmitter.IsPlaying())
			{
				m_agent.AudioComponent.SkiierEmitter.SetParameter("SkierFalling", 0);
				m_agent.AudioComponent.SkiierEmitter.SetParameter("SkierGettingUp", 1);
			}
			else
			{
				m_agent.AudioComponent.SkiierEmitter.PrepareToPlay();
				m_agent.AudioComponent.SkiierEmitter.SetParameter("SkierFalling", 1);
				m_agent.AudioComponent.SkiierEmitter.SetParameter("SkierGettingUp", 1);
				m_agent.AudioComponent.SkiierEmitter.StartInstance();
			}
		}
	}
}
