/*
 * Wraps a SimpleBuildingAudioSystem. OnStart creates it, copies the selection and construction
 * event names and the building controller into it, and starts it; every lifecycle hook then
 * forwards to it. Selecting the building also turns the lift's audio focus on, and deselecting
 * turns it off. OnStart must run before the other hooks, and Initialize must supply the Lift
 * before any selection.
 */
using UnityEngine;
using DORBEDEX.Unity;

public class LiftBuildingAudioSystem : IBuildingAudioSystem
{
    public BuildingController BuildingController { get; set; }

    public string SelectionEvent;
    public string ConstructionEvent;

    private SimpleBuildingAudioSystem m_simpleBuildingAudioSystem;
    public SimpleBuildingAudioSystem SimpleBuildingAudioSystem { get { return m_simpleBuildingAudioSystem; } }


    private Lift m_lift;

    public void OnStart()
    {
        m_simpleBuildingAudioSystem = new SimpleBuildingAudioSystem();
        m_simpleBuildingAudioSystem.SelectionEvent = SelectionEvent;
        m_simpleBuildingAudioSystem.ConstructionEvent = ConstructionEvent;
        m_simpleBuildingAudioSystem.BuildingController = BuildingController;
        
        m_simpleBuildingAudioSystem.OnStart();

        // Subscribes through the wrapped system's controller, which is the same BuildingController
        // copied in above.
        m_simpleBuildingAudioSystem.BuildingController.Selectable.OnSelect += OnSelect;
        m_simpleBuildingAudioSystem.BuildingController.Selectable.OnDeselect += OnDeselect;
    }

    public void Initialize(Lift lift)
    {
        m_lift = lift;
    }

    public void OnBeginConstruction()
    {
        m_simpleBuildingAudioSystem.OnBeginConstruction();
    }

    public void OnEndConstruction()
    {
        m_simpleBuildingAudioSystem.OnEndConstruction();
    }

    public void OnCreate()
    {
        m_simpleBuildingAudioSystem.OnCreate();
    }

    public void OnDestroy()
    {
        m_simpleBuildingAudioSystem.OnDestroy();
    }

    public void OnUpdate()
    {
        m_simpleBuildingAudioSystem.OnUpdate();
    }

    private void OnSelect(ISelectable obj)
    {
        m_lift.LiftAudio.SetAudioFocus(true);
    }
    private void OnDeselect(ISelectable obj)
    {
        m_lift.LiftAudio.SetAudioFocus(false);
    }
}
