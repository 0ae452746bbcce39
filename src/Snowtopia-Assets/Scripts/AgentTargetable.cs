// Camera target aspect of an agent: the camera follows the agent's simulated position.
public class AgentTargetable : ITargetable
{
    public Agent Agent { get; private set; }
    public ICameraTarget CameraTarget { get; private set; }
    public IGameElement Owner { get; set; }

    public AgentTargetable(Agent agent)
    {
        Agent = agent;
        CameraTarget = new AgentCameraTarget(agent);
    }

    public ICameraTarget GetCameraTarget()
    {
        return CameraTarget;
    }
}
