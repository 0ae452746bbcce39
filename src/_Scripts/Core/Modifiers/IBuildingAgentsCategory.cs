/// <summary>
/// Empty interface extending IModifiableCategory; the lodge, workshop, lab, hut and warehouse
/// interfaces extend it.
/// </summary>
public interface IBuildingAgentsCategory : IModifiableCategory
{
}
