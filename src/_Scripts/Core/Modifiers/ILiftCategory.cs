/// <summary>
/// Empty interface extending IModifiableCategory, implemented by the cabin, chair and surface lift
/// classes.
/// </summary>
public interface ILiftCategory : IModifiableCategory
{
}
