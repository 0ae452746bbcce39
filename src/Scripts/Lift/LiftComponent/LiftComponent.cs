/*
 * Scene-side root of one lift. Initialise stores the Lift, and Build must come after it because
 * Build reads Lift.Template. Build creates a LiftBuilder and a PathCollision child object on the
 * first call of a build session, moves the root onto the terrain at the entry position, then
 * resets and rebuilds. Complete finishes the builder and drops it, so the next Build starts a
 * fresh session. Update shows or hides the entry station's queue panel every frame.
 */
using System.Collections.Generic;
using UnityEngine;

using Sirenix.OdinInspector;

public class LiftComponent : MonoBehaviour
{
    [TitleGroup("Reference")]
    public  Lift    Lift;

    [TitleGroup("Data")]
    public List<Transform>      UphillCablePoint;
    [TitleGroup("Data")]
    public List<Transform>      DownCablehillPoints;
    
    [TitleGroup("Objects")] 
    public GameObject           TowersObject;
    [TitleGroup("Objects")]
    public GameObject           CablesObject;
    [TitleGroup("Objects")]
    public GameObject           ChairObject;
    [TitleGroup("Objects")]
    public LiftEntryComponent   EntryStation;
    [TitleGroup("Objects")]
    public LiftExitComponent    ExitStation;

    public CollisionComponent   LiftPathCollision;
    public GameObject           SelectionCollider;

    public GameObject MechanicAudio;
    public GameObject EngineAudio;
    
    private LiftBuilder m_liftBuilder;

    public void Start()
    {

    }
    
    internal void Initialise(Lift lift)
    {
        Lift = lift;
    }
    
    public void    Build(LiftBuildParameters parameters)
    {
        // Complete sets the builder to null, so each Build after a Complete creates a new builder
        // and another PathCollision child.
        if (m_liftBuilder == null)
        {
            m_liftBuilder = new LiftBuilder(this, Lift.Template);

            GameObject meshCollGo = new GameObject("PathCollision");
            meshCollGo.transform.SetParent(gameObject.transform, false);
            // This places the child at the world origin for now. Moving the root on the next line
            // carries the child along with it.
            meshCollGo.transform.position = Vector3.zero;

            LiftPathCollision = meshCollGo.AddComponent<CollisionComponent>();
        }

        transform.position = World.UnmodifiedTerrain.Project(parameters.EntryPosition);
        
        m_liftBuilder.Reset();
        m_liftBuilder.Build(parameters);
    }

    /// <summary>
    /// The queue panel shows when the lift has an agent system and either the waiting-line layer is
    /// active or this lift's selectable is the current selection.
    /// </summary>
    private bool HasQueueDisplayed { get => Lift != null && Lift.AgentSystem != null && (Game.LayerService.CurrentLayerType.Contains(typeof(LayerWaitingLine)) || Interface.SelectionService.Selection == Lift.BuildingController.Selectable); }

    private void Update()
    {
        if(EntryStation == null)
        {
            return;
        }
        
        // The count is only read when the panel is shown, so AgentSystem is never touched while it
        // is null.
        EntryStation.SetQueueState(
            HasQueueDisplayed,
            HasQueueDisplayed ? Lift.AgentSystem.WaitingLineCount : 0);
    }

    public void    Complete()
    {
        // Requires an earlier Build. Without one, m_liftBuilder is null here.
        m_liftBuilder.Complete();
        m_liftBuilder = null;
    }

    /// <summary>
    /// Both stations must be assigned, since neither reference is null-checked.
    /// </summary>
    public void SetBuildingSign(bool a_state)
    {
        EntryStation.SetBuildingSign(a_state);
        ExitStation.SetBuildingSign(a_state);
    }
}
