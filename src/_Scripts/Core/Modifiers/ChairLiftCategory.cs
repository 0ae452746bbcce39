/// <summary>
/// Empty abstract class, a second lift category type implementing ILiftCategory.
/// </summary>
public abstract class ChairLiftCategory : ILiftCategory
{
}
