/// <summary>
/// Empty abstract class implementing ILiftCategory; it can only be named as a type, never
/// instantiated.
/// </summary>
public abstract class CabinLiftCategory : ILiftCategory
{
}
