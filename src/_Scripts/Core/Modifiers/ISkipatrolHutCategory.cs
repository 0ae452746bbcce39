/// <summary>
/// Empty interface under IBuildingAgentsCategory that declares no members of its own.
/// </summary>
public interface ISkipatrolHutCategory : IBuildingAgentsCategory
{
}
