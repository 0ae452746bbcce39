/// <summary>
/// Empty root interface from which the lift, building and visitor-need categories descend.
/// </summary>
public interface IModifiableCategory
{
}
