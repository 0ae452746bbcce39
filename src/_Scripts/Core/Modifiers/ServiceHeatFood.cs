/// <summary>
/// Empty abstract class of its own type; it inherits from neither ServiceHeat nor ServiceFood.
/// </summary>
public abstract class ServiceHeatFood : IVisitorNeedBuildingCategory
{
}
