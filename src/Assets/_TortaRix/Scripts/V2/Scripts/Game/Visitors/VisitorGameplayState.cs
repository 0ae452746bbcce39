/// <summary>
/// Holds the game hour at which a visitor's gameplay started.
/// </summary>
public class VisitorGameplayState
{
    public float TimeStartedHours;

    public VisitorGameplayState()
    {
    }
}
