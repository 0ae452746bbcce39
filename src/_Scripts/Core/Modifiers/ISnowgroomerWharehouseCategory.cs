/// <summary>
/// Empty interface, another member-less type that extends IBuildingAgentsCategory.
/// </summary>
public interface ISnowgroomerWharehouseCategory : IBuildingAgentsCategory
{
}
