using Slothsoft.UnityExtensions;

public class VisitorHistoryEntry                            
{
    public Slope Slope;
    public float Satisfaction;
}
