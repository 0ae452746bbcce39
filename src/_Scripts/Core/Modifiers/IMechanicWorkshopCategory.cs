/// <summary>
/// Empty interface that adds only its own type to IBuildingAgentsCategory.
/// </summary>
public interface IMechanicWorkshopCategory : IBuildingAgentsCategory
{
}
