/// <summary>
/// Aspect that lets a game element's aspects lead back to its Agent.
/// </summary>
public class AgentAspect : IGameElementAspect
{
    public IGameElement Owner { get; set; }
    public Agent Agent { get; }

    public AgentAspect(Agent agent)
    {
        Agent = agent;
    }
}
