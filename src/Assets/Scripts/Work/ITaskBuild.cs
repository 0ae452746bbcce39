/// <summary>
/// Marks a work task as building work; adds nothing to ITaskWork.
/// </summary>
public interface ITaskBuild : ITaskWork
{
}
