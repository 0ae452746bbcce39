/// <summary>
/// Empty abstract class implementing ILiftCategory, alongside the cabin and chair lift types.
/// </summary>
public abstract class SurfaceLiftCategory : ILiftCategory
{
}
