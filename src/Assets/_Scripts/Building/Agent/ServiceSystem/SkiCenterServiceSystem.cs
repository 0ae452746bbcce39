/*
 * Agent system behind the ski center node. It keeps a list of the agents handed to it and marks
 * each one's visitor as finished on arrival, whether the agent is registered fresh or from a save;
 * the save block itself is ignored. Update does nothing, and no per-agent save data is produced.
 */
using System.Collections.Generic;

public class SkiCenterServiceSystem : IAgentSystem
{
    private SkiCenterScript m_skiCenter;

    public SkiCenterServiceSystem(SkiCenterScript skiCenter)
    {
        AgentHandles = new List<IAgentSystemHandle>();
        m_skiCenter = skiCenter;
    }

    public List<IAgentSystemHandle> AgentHandles { get; set; }

    public IGameElement Owner { get; set; }

    public void Update(float deltaTime)
    {
    }

    public void RegisterAgent(IAgentSystemHandle handle)
    {
        // Setting Finished is all this system does to a visitor; the handle is kept so it can be
        // removed later.
        handle.Agent.Visitor.Finished = true;
        AgentHandles.Add(handle);
    }

    public void RegisterAgent(IAgentSystemHandle handle, SaveDataBlock saveState)
    {
        handle.Agent.Visitor.Finished = true;
        AgentHandles.Add(handle);
    }

    public void UnregisterAgent(IAgentSystemHandle handle)
    {
        // List.Remove drops only the first match, and the list accepts the same handle twice.
        AgentHandles.Remove(handle);
    }

    public SaveDataBlock GetAgentSaveData(IAgentSystemHandle handle)
    {
        return null;
    }
}
