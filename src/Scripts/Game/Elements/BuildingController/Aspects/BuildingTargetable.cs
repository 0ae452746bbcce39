/*
 * Targeting aspect of a building whose camera target comes from the building's runtime parameters;
 * the Owner setter ignores any value.
 */
using DORBEDEX.Unity;
public class BuildingTargetable : ITargetable
{
    public BuildingController Building { get; private set; }
    public IGameElement Owner { get => Building.GameElement; set { } }

	public BuildingTargetable(BuildingController a_building)
	{
		Building = a_building;
	}

    public ICameraTarget GetCameraTarget()
    {
		return Building.BuildingRuntimeParameters.CameraTarget;
    }
}
