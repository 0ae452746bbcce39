/// <summary>
/// Marks a work task as repair work; adds nothing to ITaskWork.
/// </summary>
public interface ITaskRepair : ITaskWork
{
}
