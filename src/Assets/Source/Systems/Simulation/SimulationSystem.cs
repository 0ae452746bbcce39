/*
 * Owns the simulation clock and passes agent systems on to the agent simulation. The constructor
 * starts a clock driven by its own time source. Update advances that source by the frame delta
 * scaled by Speed, so speed 2 with a 0.016 second frame ticks 0.032. Elements added to or removed
 * from this service are registered or unregistered with Game.AgentSimulation when they are agent
 * systems, and ignored otherwise.
 */
using System.Collections.Generic;
using DORBEDEX.Time;
using UnityEngine;

public class SimulationSystem : BaseGameElementService<ISimulationSystem>
{
    private TimeSource              m_simulationTimeSource;
    private Clock                   m_simulationTime;
    private List<Visitor>           m_visitors;
    private long                    m_lastGuid;

    private List<VisitorProfile>    m_profiles;

    public System.Collections.Generic.List<IAgentSystem> NavigationSystems;

    public DORBEDEX.Time.Clock SimulationTime { get { return m_simulationTime; } }
    public float Speed { get { return m_simulationTime.Speed; } set { m_simulationTime.Speed = value; } }
    public List<Visitor> Visitors { get { return m_visitors; } }


    public SimulationSystem()
    {
		m_simulationTimeSource = new TimeSource();
		m_simulationTime = new Clock(m_simulationTimeSource);
        m_simulationTime.Start();

        m_visitors = new System.Collections.Generic.List<Visitor>();

        // Profiles are read once, at construction.
        m_profiles = Game.Data.VisitorsData.VisitorProfiles;
    }

    public void Update(float deltaTime)
	{
		m_simulationTimeSource.Tick(deltaTime * m_simulationTime.Speed);
	}

    public override void OnElementAdded(ISimulationSystem element)
    {
        if(element is IAgentSystem)
        {
            Game.AgentSimulation.RegisterSystem(element as IAgentSystem);
        }
    }

    public override void OnElementRemoved(ISimulationSystem element)
    {
        if(element is IAgentSystem)
        {
            Game.AgentSimulation.UnregisterSystem(element as IAgentSystem);
        }
    }
}
