/// <summary>
/// Empty interface; its implementers are also IBuildingAgentsCategory and IModifiableCategory.
/// </summary>
public interface IConstructorLodgeCategory : IBuildingAgentsCategory
{
}
