/// <summary>
/// Worker whose Slot back-reference is null while it is unassigned.
/// </summary>
public class Worker : IWorker
{
    public IWorkSlot Slot { get; set; }
}
