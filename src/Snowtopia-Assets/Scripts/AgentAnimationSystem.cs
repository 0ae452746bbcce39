/*
 * Drives a visitor's animation. It holds one instance of each animation state, tracks the current
 * one, and keeps a parameter value for each definition in the profile's resources. On each Update,
 * if the agent is at full LOD and a state is set, the current state picks the graph state and the
 * graph recomputes blend weights from the parameters. SetState also initialises the new state on
 * the graph when a graph is reachable.
 */
using System.Collections.Generic;

public class AgentAnimationSystem
{
    VisitorAnimationResources m_resources;

    public AnimationStates States;

    public class AnimationStates
    {
        public IVisitorAnimationState Idle;
        public IVisitorAnimationState Walking;
        public IVisitorAnimationState Skiing;
        public IVisitorAnimationState Seated;
        public IVisitorAnimationState Falling;
        public GettingUpVisitorAnimationState GettingUp;
    }

    SingleUpdatableSystem m_currentState;

    Agent m_agent;

    Dictionary<EVisitorAnimationParam, VisitorAnimationParam> m_animationParams = new Dictionary<EVisitorAnimationParam, VisitorAnimationParam>();
    
    public AgentAnimationSystem(Agent agent, VisitorAnimationResources resources)
    {
        m_agent = agent;
        m_resources = resources;

        States = new AnimationStates();
        States.Idle = new IdleVisitorAnimationState();
        States.Skiing = new SkiingVisitorAnimationState();
        States.Seated = new SittingVisitorAnimationState();
        States.Walking = new WalkingVisitorAnimationState();
        States.Falling = new FallingVisitorAnimationState();
        States.GettingUp = new GettingUpVisitorAnimationState();

        m_currentState = new SingleUpdatableSystem();

        m_animationParams = new Dictionary<EVisitorAnimationParam, VisitorAnimationParam>();
        foreach (var paramDef in resources.Parameters)
        {
            // Keyed by each definition's id; calling SetParam with an id not listed in the
            // resources throws KeyNotFoundException.
            m_animationParams[paramDef.GetId()] = new VisitorAnimationParam(paramDef);
        }
    }

    public void Update()
    {
        var animGraph = TryGetAnimationGraph();
        if (animGraph == null)
        {
            return;
        }
        
        ((IVisitorAnimationState)m_currentState.Updatable).UpdateAnimationGraphState(animGraph);
        animGraph.UpdateWeights(Game.SimulationTimeSeconds.Elapsed, m_animationParams);
    }

    /// <summary>
    /// If a state is entered while the agent is not at full LOD, InitAnimationGraphState is
    /// skipped, so no clip reset happens for that entry.
    /// </summary>
    public void SetState(IVisitorAnimationState state)
    {
        m_currentState.StartUpdatable((IUpdatable)state);
        
        var animGraph = TryGetAnimationGraph();
        if (animGraph == null)
        {
            return;
        }
        
        ((IVisitorAnimationState)m_currentState.Updatable).InitAnimationGraphState(animGraph);
    }

    public void SetParam(EVisitorAnimationParam key, float value)
    {
        m_animationParams[key].value = value;
    }

    private VisitorAnimationGraph TryGetAnimationGraph()
    {
        // Null unless a state is set and the agent's LOD state is Full; when it is null, Update
        // and SetState leave the graph untouched.
        if(m_currentState.Updatable != null && m_agent.DataHandle.Data.LodState[m_agent.DataHandle.EntityId] == AgentLodState.Full)
        {
            return m_agent.Visitor.Component.AnimationController.AnimationGraph;
        }

        return null;
    }
}
