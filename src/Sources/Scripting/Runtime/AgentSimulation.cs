/*
 * Each agent has one state holding its current agent system, handle and plan, kept in the same
 * order as Agents. Update steps all systems, then walks the states backwards so finished visitors
 * can be removed mid-loop. An agent whose handle completes leaves its system and enters the next
 * service of its plan, and the brain is asked for a new plan once the old one is done. Saving
 * writes each agent and each system with the agents inside it; restoring recreates agents first,
 * then re-enters them into systems matched by owner and type.
 */
using System;
using System.Collections.Generic;

// Runs the agents: creates the visitors, asks their brain for a plan, hands each agent from agent system to agent system
// along the plan (one service at a time, through its AgentSystemHandle), updates the registered agent systems, then
// the agents' locomotion and animation; removes the visitors that are finished; saves and restores all of it.
public class AgentSimulation
{
    /// <summary>
    /// Kept parallel to m_states: entries are added and removed in both lists together.
    /// </summary>
    public List<Agent> Agents { get; private set; }

    private List<AgentSimulationState> m_states;
    private List<IAgentSystem> m_systems;

    public AgentSimulation()
    {
        Agents = new List<Agent>();
        m_states = new List<AgentSimulationState>();
        m_systems = new List<IAgentSystem>();
    }

    public Visitor CreateNewVisitor(VisitorProfile profile, NavigationNode node)
    {
        Agent agent = Game.AgentManager.CreateAgent(Guid.NewGuid(), node);
        agent.SetupVisitor(profile);
        AddAgent(agent);
        return agent.Visitor;
    }

    public void RegisterSystem(IAgentSystem system)
    {
        m_systems.Add(system);
    }

    public void UnregisterSystem(IAgentSystem system)
    {
        // Agents still inside the system are dropped without an exit and lose their plan, so the
        // next Update asks their brain for a new plan from their current node.
        m_systems.Remove(system);

        foreach (AgentSimulationState state in m_states)
        {
            if (state.System == system)
            {
                state.System = null;
                state.Plan = null;
            }
        }
    }

    public void Update(float deltaTime)
    {
        // Systems step before the agents, so the handle results read below come from this update.
        for (int i = 0; i < m_systems.Count; i++)
        {
            m_systems[i].Update(deltaTime);
        }

        // Backwards, so RemoveAt(i) in RemoveAgent does not shift the states not yet visited.
        for (int i = m_states.Count - 1; i >= 0; i--)
        {
            AgentSimulationState state = m_states[i];
            Visitor visitor = state.Agent.Visitor;

            visitor.Update(deltaTime);

            if (visitor.Finished)
            {
                RemoveAgent(i);
                continue;
            }

            // Leaving and entering can happen in the same update: a completed handle frees the
            // system, and the check below then registers the agent with its next service at once.
            if (state.System != null && state.Handle.Result.Complete)
            {
                LeaveSystem(state);
            }

            if (state.System == null)
            {
                EnterNextService(state, visitor.Brain);
            }
        }

        foreach (Agent agent in Agents)
        {
            agent.LocomotionSystem.Update();
            // An agent may have no animation system.
            agent.AnimationSystem?.Update();
        }
    }

    public void End()
    {
        foreach (Agent agent in Agents)
        {
            agent.LocomotionSystem.End();
        }

        // Only clears the lists; agents are not passed to the agent manager's DestroyAgent here.
        Agents.Clear();
        m_states.Clear();
        m_systems.Clear();
    }

    private void AddAgent(Agent agent)
    {
        Agents.Add(agent);
        m_states.Add(new AgentSimulationState(agent));
    }

    private void RemoveAgent(int index)
    {
        AgentSimulationState state = m_states[index];
        Agent agent = state.Agent;

        // The agent leaves its system and stops moving before the visitor's destroy event fires
        // and the visitor is removed from the resort.
        state.System?.UnregisterAgent(state.Handle);
        agent.LocomotionSystem.End();
        agent.Visitor.Destroy();

        Game.ResortService.Visitors.Remove(agent.Visitor);
        Game.AgentManager.DestroyAgent(agent);

        // States are removed by index and agents by reference, keeping the two lists aligned.
        m_states.RemoveAt(index);
        Agents.Remove(agent);
    }

    private void LeaveSystem(AgentSimulationState state)
    {
        AgentSystemHandleResult result = state.Handle.Result;

        state.System.UnregisterAgent(state.Handle);
        state.System = null;

        // Without an exit node the agent keeps its previous node.
        if (result.ExitNode != null)
        {
            state.Agent.CurrentNode = result.ExitNode;
        }

        // Success moves the plan on; failure is reported to it, and EnterNextService replaces the
        // plan only once it reports Complete.
        if (result.Success)
        {
            state.Plan?.NotifyServiceSuccess();
        }
        else
        {
            state.Plan?.NotifyPlanFailed();
        }
    }

    private void EnterNextService(AgentSimulationState state, IAgentBrain brain)
    {
        // An agent with no node waits with no system, so this runs again on every update.
        if (state.Agent.CurrentNode == null)
            return;

        // A plan is requested only when there is none or it is done; a null or already complete
        // new plan leaves the agent idle, and the brain is asked again on the next update.
        if (state.Plan == null || state.Plan.Complete)
        {
            state.Plan = brain.MakePlan(state.Agent.CurrentNode);
            if (state.Plan == null || state.Plan.Complete)
                return;
        }

        IVisitorNodeService service = state.Plan.GetNextService();
        if (service == null)
            return;

        // The same handle is reused for every service and is reset with the service's entry and
        // exit before the agent registers with that service's system.
        state.Handle.Reset(state, service.EntryNode, service.ExitNode);
        state.System = service.GetSystem();
        state.System.RegisterAgent(state.Handle);
    }

    #region save and load

    public SaveDataBlock GetSaveData()
    {
        var data = new SimulationData.V1
        {
            SimulationTimeInSeconds = Game.SimulationTimeSeconds.Time,
            Agents = new List<SimulationData.V1.AgentData>(),
            Systems = new List<SimulationData.V1.SystemData>(),
        };

        foreach (AgentSimulationState state in m_states)
        {
            // An agent with no node is saved with Guid.Empty as its node.
            data.Agents.Add(new SimulationData.V1.AgentData
            {
                Guid = state.Agent.Guid,
                NavigationNode = state.Agent.CurrentNode != null ? state.Agent.CurrentNode.Guid : Guid.Empty,
                Data = state.Agent.GetSaveData(),
            });
        }

        foreach (IAgentSystem system in m_systems)
        {
            // A system is identified by its owner's Guid and class name; an ownerless one is saved
            // with Guid.Empty and is never matched on restore, which requires an owner.
            var systemData = new SimulationData.V1.SystemData
            {
                Guid = system.Owner != null ? system.Owner.Guid : Guid.Empty,
                Type = system.GetType().Name,
                AgentStates = new List<SimulationData.V1.AgentInSystemData>(),
            };

            foreach (AgentSimulationState state in m_states)
            {
                if (state.System != system)
                    continue;

                systemData.AgentStates.Add(new SimulationData.V1.AgentInSystemData
                {
                    Id = state.Agent.Guid,
                    EntryNode = state.Handle.EntryNode.Guid,
                    TargetNode = state.Handle.TargetNode.Guid,
                    State = system.GetAgentSaveData(state.Handle),
                });
            }

            // Systems with no agent inside are not written.
            if (systemData.AgentStates.Count > 0)
            {
                data.Systems.Add(systemData);
            }
        }

        return new SaveDataBlock(data);
    }

    public void RestoreData(SaveDataBlock saveData)
    {
        var data = saveData.As<SimulationData.V1>();
        // When the block yields no version 1 data, nothing is restored.
        if (data == null)
            return;

        var statesByGuid = new Dictionary<Guid, AgentSimulationState>();
        foreach (SimulationData.V1.AgentData agentData in data.Agents)
        {
            // Agents keep their saved Guid so the system entries below can find them by Id.
            Agent agent = Game.AgentManager.CreateAgent(agentData.Guid, Game.NavigationSystem.GetNode(agentData.NavigationNode));
            agent.LoadSaveData(agentData.Data);
            AddAgent(agent);
            // The state just added by AddAgent is the last one.
            statesByGuid[agent.Guid] = m_states[m_states.Count - 1];
        }

        foreach (SimulationData.V1.SystemData systemData in data.Systems)
        {
            // Only systems already registered can be matched. Agents of an unmatched system stay
            // outside any system and enter a service through the normal path on a later update.
            IAgentSystem system = m_systems.Find(s => s.Owner != null && s.Owner.Guid == systemData.Guid && s.GetType().Name == systemData.Type);
            if (system == null)
                continue;

            foreach (SimulationData.V1.AgentInSystemData agentState in systemData.AgentStates)
            {
                if (!statesByGuid.TryGetValue(agentState.Id, out AgentSimulationState state))
                    continue;

                // The handle is reset with the saved entry and target nodes before registration,
                // as on a normal entry.
                state.Handle.Reset(state, Game.NavigationSystem.GetNode(agentState.EntryNode), Game.NavigationSystem.GetNode(agentState.TargetNode));
                state.System = system;

                // Saved per-agent state is passed to the system only when present.
                if (agentState.State != null)
                    system.RegisterAgent(state.Handle, agentState.State);
                else
                    system.RegisterAgent(state.Handle);
            }
        }
    }

    #endregion
}
