/// <summary>
/// Empty interface extending IModifiableCategory; the four abstract Service classes implement it.
/// </summary>
public interface IVisitorNeedBuildingCategory : IModifiableCategory
{
}
