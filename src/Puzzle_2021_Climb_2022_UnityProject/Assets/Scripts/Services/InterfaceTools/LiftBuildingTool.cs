/*
 * Places a lift in two clicks over a live preview. Start creates the lift building at once as a
 * ghost, loads three override materials, prepares the expand sound, starts the music filter mix
 * and registers the topology layer. Each update snaps the cursor, offsets it off path or zone
 * edges and rebuilds the lift between the fixed entry point and the cursor. It then runs five
 * validation rules and reflects the result in the tooltip and the ghost material. The first valid
 * click fixes the entry point, and the second valid click builds the lift and finishes. End
 * destroys the lift unless it was completed.
 */
using System;
using System.Linq;
using FMODUnity;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using SpiritLand.BuildingSystem;

[Serializable]
public class LiftBuildingTool : BaseInterfaceTool
{
    /// <summary>
    /// Descriptor passed to the building service in Start; the created building's LiftComponent is
    /// read straight away.
    /// </summary>
    [TitleGroup("Parameters")]
    [OdinSerialize]
    public BuildingDescriptor LiftBuildingDescriptor;
    
    private BuildingController m_liftController;
    private LiftComponent m_liftComponent;
    private Lift m_lift;
    /// <summary>
    /// Set only by the building click. It freezes OnUpdate and keeps End from destroying the built
    /// lift.
    /// </summary>
    private bool m_complete;
    /// <summary>
    /// Snapped cursor from the latest update, with its position already pushed off path or zone
    /// edges. It is null when there is no cursor position, and it keeps its last value while the
    /// mouse is over the GUI, because OnUpdate returns before resetting it.
    /// </summary>
    private CursorSnapResult m_currentCursor;
    /// <summary>
    /// First fixed end of the lift. It stays null until the first valid click, and cancel clears
    /// it.
    /// </summary>
    private CursorSnapResult m_entryCursor;
    private Material m_ghostMaterial;
    private Material m_errorMaterial;
    private Material m_confirmMaterial;
    private AudioGeneric2DController m_audioGhostLiftMove = null;
    /// <summary>
    /// Terrain-projected length from the last update that had both ends, used to tell whether the
    /// lift is being stretched.
    /// </summary>
    private float m_previousLiftLenght = 0f;
    /// <summary>
    /// Makes the GUI hover stop the expand sound once per hover instead of on every update.
    /// </summary>
    private bool m_mouseWasOverGui = false;
    
    public override void Start()
    {
	    m_mouseWasOverGui = false;
        m_entryCursor = null;
        m_currentCursor = null;
        m_complete = false;
        Finished = false;

        // The preview object is the real building: OnUpdate reshapes it, OnClick keeps it, and End
        // removes it if the lift was never completed.
        m_liftController = Game.BuildingService.CreateBuilding(LiftBuildingDescriptor, default);
        
        m_liftComponent = m_liftController.GameObject.GetComponent<LiftComponent>();
        m_lift = m_liftComponent.Lift;
        m_ghostMaterial = Resources.Load<Material>("Materials/GhostMaterial_Neutral");
        m_errorMaterial = Resources.Load<Material>("Materials/GhostMaterial_Error");
        m_confirmMaterial = Resources.Load<Material>("Materials/GhostMaterial_Confirm");

		// Expand sound played and stopped from OnUpdate as the previewed lift length changes.
		m_audioGhostLiftMove = new AudioGeneric2DController();
	    m_audioGhostLiftMove.Event = "event:/IGS_Ski_lift_ghost_Expand";
	    m_audioGhostLiftMove.Init();
	    
	    // This mix is stopped by a completed build or by a cancel made while no entry point is
	    // set.
	    Game.AudioQueriesService.InGameMix.Start(AudioInGameMix.Id.IGM_FilterMusic);
	    
	    // Registered for the tool's lifetime; End unregisters it.
	    Game.LayerService.RegisterLayer(ELayerType.TopologyLayer, true);
    }

    public override void OnUpdate(InterfaceToolContext context)
    {
	    // Over the GUI, the sound stops once and the preview stays as it was.
	    if (context.MouseIsOverGUI)
	    {
		    if (!m_mouseWasOverGui)
		    {
			    m_audioGhostLiftMove.Stop();
			    m_mouseWasOverGui = true;		    
		    }
		    return;
	    }

	    // After the build click, the lift no longer follows the cursor.
	    if (m_complete)
        {
            return;
        }
        
        // Snaps within 6 units to path edges, zone edges or navigation node centres.
        ConstructionCursor cursor = new ConstructionCursor
        {
            SnapDistance = 6.0f,
            SnapToPathEdge = true,
            SnapToZoneEdge = true,
            SnapToNavNodeCenter = true
        };
        
        m_currentCursor = null;
        if (context.HasCursorPosition)
        {
            m_currentCursor = cursor.Snap(context.CursorPosition2D);
        }

        Vector2 pos = Vector2.zero;
        
        if (m_currentCursor != null)
        {
            pos = m_currentCursor.Position;
            if (m_currentCursor.PathSnap != null)
            {
                // A path snap is pushed 8 units along the edge normal, or 6 at the path's ends
                // (Time 0 or 1). Zone snaps are pushed 6. For example, a mid-path snap at (10,0)
                // with normal (0,1) becomes (10,8).
                float distance = 8;
                if (m_currentCursor.PathSnap.Time == 0 || m_currentCursor.PathSnap.Time == 1)
                {
                    distance = 6;
                }
                pos = m_currentCursor.PathSnap.Position + m_currentCursor.PathSnap.Normal * distance;
            }
            else if (m_currentCursor.ZoneSnap != null)
            {
                pos = m_currentCursor.ZoneSnap.Position + m_currentCursor.ZoneSnap.Normal * 6.0f;
            }

            // Writing the offset position back means the entry point stored by OnClick already
            // includes it.
            m_currentCursor.Position = pos;
        }

        // Parameters depend on which ends exist. With one end, the lift uses that single position;
        // with none, the defaults stay. With both, the end that is lower on the unmodified terrain
        // goes first: entry at height 120 and cursor at 150 gives (entry, cursor), while cursor at
        // 100 gives (cursor, entry).
        LiftBuildParameters parameters = new LiftBuildParameters();
        
        if (m_entryCursor == null && m_currentCursor != null)
        {
            parameters = new LiftBuildParameters(m_currentCursor.Position);
        }
        else if (m_entryCursor != null && m_currentCursor == null)
        {
            parameters = new LiftBuildParameters(m_entryCursor.Position);
        }
        else if (m_entryCursor != null && m_currentCursor != null)
        {
            Vector3 entryHeight = World.UnmodifiedTerrain.Project(m_entryCursor.Position);
            Vector3 curretHeight = World.UnmodifiedTerrain.Project(m_currentCursor.Position);
            if (entryHeight.y < curretHeight.y)
            {
                parameters = new LiftBuildParameters(m_entryCursor.Position, m_currentCursor.Position);
            }
            else
            {
                parameters = new LiftBuildParameters(m_currentCursor.Position, m_entryCursor.Position);
            }
        }
        
        // Entry direction follows the current snap's edge normal. If both kinds of snap are
        // present, the zone normal is assigned last and wins.
        if (m_currentCursor != null && m_currentCursor.PathSnap != null)
        {
            parameters.EntryDirection = m_currentCursor.PathSnap.Normal;
        }

        if (m_currentCursor != null && m_currentCursor.ZoneSnap != null)
        {
            parameters.EntryDirection = m_currentCursor.ZoneSnap.Normal;
        }
        
        m_lift.UpdateParameters(parameters);
        m_liftController.UpdateSceneContent();
        
        // The same five rules run again in OnClick against the lift as this update left it.
        ValidationSystem<Lift> liftValidation = new ValidationSystem<Lift>();
        liftValidation.AddRule(new LiftRuleGradient());
        liftValidation.AddRule(new LiftRuleLength());
        liftValidation.AddRule(new LiftRuleUphill());
        liftValidation.AddRule(new LiftRuleCollisions());
        liftValidation.AddRule(new BuildingTerrainHeightRule());
        ValidationResult result = liftValidation.Validate(m_lift);

        ConstructionTooltip tooltip = Interface.ConstructionTooltip;
        if (context.HasCursorPosition)
        {
            tooltip.SetPosition(context.CursorPosition3D);
        }

        // The tooltip carries the first error's text. It is hidden and then shown again only when
        // validation fails.
        tooltip.SetText(result.Errors.FirstOrDefault().ErrorString);

        tooltip.Hide();
        if (!result.Valid)
        {
            tooltip.Show();
        }

        // Error material when invalid, confirm material when valid with both ends set, neutral
        // ghost material otherwise.
        if (!result.Valid)
        {
            MaterialOverrideComponent.ApplyToObject(m_liftComponent.gameObject, m_errorMaterial);
        }
        else if (m_entryCursor != null && m_currentCursor != null)
        {
            MaterialOverrideComponent.ApplyToObject(m_liftComponent.gameObject, m_confirmMaterial);
        }
        else
        {
            MaterialOverrideComponent.ApplyToObject(m_liftComponent.gameObject, m_ghostMaterial);
        }
        
        if (m_entryCursor != null && m_currentCursor != null)
        {
	        Vector3 entryHeight = World.UnmodifiedTerrain.Project(m_entryCursor.Position);
	        // Length is the 3D distance between both ends projected onto the unmodified terrain.
	        float liftLenght = Vector3.Magnitude(World.UnmodifiedTerrain.Project(m_currentCursor.Position) - entryHeight);

	        // The change since the last update drives the sound. Changes under 0.1 count as none,
	        // and changes are capped at 1. For example, 42.0 to 42.05 gives 0, 42.05 to 42.5 gives
	        // 0.45, and 40 to 43 gives 1.
	        float tolerance = 0.1f;
	        float liftVariationLenght = Mathf.Abs(liftLenght - m_previousLiftLenght);
	        if (liftVariationLenght < tolerance)
	        {
		        liftVariationLenght = 0.0f;
	        }
	        if (liftVariationLenght > 1.0f)
	        {
		        liftVariationLenght = 1.0f;
	        }
	
	        // The sound starts when the length changes and stops when it holds still. While the
	        // sound is already playing, its Moving parameter is not updated.
	        if (liftVariationLenght > 0.0f && !m_audioGhostLiftMove.IsPlaying())
	        {
		        m_audioGhostLiftMove.Play();
		        m_audioGhostLiftMove.SetParameter("Moving", liftVariationLenght);
	        }
	        else if (liftVariationLenght == 0.0f && m_audioGhostLiftMove.IsPlaying())
	        {
		        m_audioGhostLiftMove.SetParameter("Moving", liftVariationLenght);
		        m_audioGhostLiftMove.Stop();
	        }
	        
	        m_previousLiftLenght = liftLenght;
        }
        else
        {
	        // With fewer than two ends there is no length, so any playing sound is stopped.
	        if (m_audioGhostLiftMove.IsPlaying())
	        {
		        m_audioGhostLiftMove.Stop();
	        }
        }
        // Cleared so the next GUI hover stops the sound again.
        m_mouseWasOverGui = false;
    }

    public override void OnClick(InterfaceToolContext context)
    {
        // Without a snapped cursor from a previous update, the click is ignored.
        if (m_currentCursor == null)
        {
            return;
        }
        
        ValidationSystem<Lift> liftValidation = new ValidationSystem<Lift>();
        liftValidation.AddRule(new LiftRuleGradient());
        liftValidation.AddRule(new LiftRuleLength());
        liftValidation.AddRule(new LiftRuleUphill());
        liftValidation.AddRule(new LiftRuleCollisions());
        liftValidation.AddRule(new BuildingTerrainHeightRule());
        ValidationResult result = liftValidation.Validate(m_lift);

        // Invalid placements are ignored for both the first and the second click.
        if (!result.Valid)
        {
            return;
        }
        
        // The first valid click fixes the entry end and keeps the tool running.
        if (m_entryCursor == null)
        {
            m_entryCursor = m_currentCursor;
            Game.AudioQueriesService.PlayOneShot("event:/IGS_Ski_lift_Add_ctrl_point");
            return;
        }
        
        // Removes the preview material so the built lift shows its own materials.
        MaterialOverrideComponent.UnapplyFromObject(m_liftComponent.gameObject);
        string[] liftEvent = new[] { "event:/IGS_Ski_lift_Build_TypeC" };
        // Picks an index into liftEvent and plays that event through RuntimeManager.
        int randomEvent = UnityEngine.Random.Range(0, liftEvent.Length - 1);
        RuntimeManager.PlayOneShot(liftEvent[randomEvent]);

        // The ends are reordered by terrain height as in OnUpdate, but with no entry direction.
        // The result is applied to the lift and then validated on its controller.
        LiftBuildParameters parameters = new LiftBuildParameters();
        Vector3 entryHeight = World.UnmodifiedTerrain.Project(m_entryCursor.Position);
        Vector3 curretHeight = World.UnmodifiedTerrain.Project(m_currentCursor.Position);
        if (entryHeight.y < curretHeight.y)
        {
	        parameters = new LiftBuildParameters(m_entryCursor.Position, m_currentCursor.Position);
        }
        else
        {
	        parameters = new LiftBuildParameters(m_currentCursor.Position, m_entryCursor.Position);
        }

        m_lift.UpdateParameters(parameters);
        m_liftController.UpdateSceneContent();
        m_liftController.Validate();
        
        // OnUpdate stops reshaping the lift, and End keeps it.
        m_complete = true;
        Finished = true;

        m_audioGhostLiftMove.Stop();
        Game.AudioQueriesService.InGameMix.Stop(AudioInGameMix.Id.IGM_FilterMusic);
    }

    public override void OnCancel(InterfaceToolContext context)
    {
        // A cancel with an entry point set only drops that end. A cancel with no entry point stops
        // the music filter and ends the tool.
        if (m_entryCursor != null)
        {
            m_entryCursor = null;
        }
        else
        {
            Game.AudioQueriesService.InGameMix.Stop(AudioInGameMix.Id.IGM_FilterMusic);
            Finished = true;
        }
        m_audioGhostLiftMove.Stop();
    }

    public override void End()
    {
        // An unfinished ghost lift is destroyed; a completed one stays.
        if (!m_complete)
        {
            m_liftController.Destroy();
        }
        
        Interface.ConstructionTooltip.Hide();
        m_audioGhostLiftMove.Stop();
        
        Game.LayerService.UnregisterLayer(ELayerType.TopologyLayer);
    }
}
