
/// <summary>
/// Pairs a slope with a satisfaction value as a plain data record.
/// </summary>
public class VisitorHistoryEntry                            
{
    public Slope Slope;
    public float Satisfaction;
}
