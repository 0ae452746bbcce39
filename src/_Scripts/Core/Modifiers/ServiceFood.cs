/// <summary>
/// Empty abstract visitor-need category class with no members and no instances.
/// </summary>
public abstract class ServiceFood : IVisitorNeedBuildingCategory
{
}
