/// <summary>
/// Empty interface with no members, a distinct type under IBuildingAgentsCategory.
/// </summary>
public interface IResearchLabCategory : IBuildingAgentsCategory
{
}
