/*
 * Links a game element to the BuildingController given at construction; Owner is set separately.
 */
using DORBEDEX.Unity;

public class BuildingAspect : IGameElementAspect
{
    public IGameElement Owner { get; set; }
    public BuildingController Controller { get; private set; }

    public BuildingAspect(BuildingController a_controller)
    {
        Controller = a_controller;
    }
}
