/// <summary>
/// Brain that does nothing: Update and loading are no-ops, and plans and save data are null.
/// </summary>
public class EmptyBrain : IAgentBrain
{
    public void Update(float deltaTime)
    {
    }

    public IAgentBrainPlan MakePlan(NavigationNode startingNode)
    {
        return null;
    }

    public SaveDataBlock GetSaveData()
    {
        return null;
    }

    public void LoadSaveData(SaveDataBlock a_data)
    {
    }
}
