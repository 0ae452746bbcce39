/*
 * Subscribes to the building's select and deselect events in OnStart and logs SelectionSound to
 * the Unity console on selection; other hooks do nothing.
 */
using UnityEngine;
using FMODUnity;
using DORBEDEX.Unity;

public class ExampleAudioSystem : IBuildingAudioSystem
{
    public BuildingController BuildingController { get; set; }


    public string SelectionSound = "Pouet";

    public void OnStart()
    {
        // BuildingController must be assigned before OnStart, since its Selectable is dereferenced
        // here.
        BuildingController.Selectable.OnSelect += OnSelect;
        BuildingController.Selectable.OnDeselect += OnDeselect;
    }

    public void OnBeginConstruction()
    {

    }

    public void OnEndConstruction()
    {
    }

    public void OnCreate()
    {
    }

    public void OnDestroy()
    {

    }

    public void OnUpdate()
    {
        bool selected = BuildingController.Selectable.IsSelected;
    }

    private void OnSelect(ISelectable obj)
    {
        Debug.Log( SelectionSound );
    }
    private void OnDeselect(ISelectable obj)
    {
    }
}
