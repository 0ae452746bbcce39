/// <summary>
/// Empty abstract class implementing IVisitorNeedBuildingCategory; it can only be used as a type.
/// </summary>
public abstract class ServiceEnergy : IVisitorNeedBuildingCategory
{
}
