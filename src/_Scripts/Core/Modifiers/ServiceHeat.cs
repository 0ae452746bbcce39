/// <summary>
/// Empty abstract class implementing IVisitorNeedBuildingCategory, separate from ServiceFood.
/// </summary>
public abstract class ServiceHeat : IVisitorNeedBuildingCategory
{
}
