/*
 * Lets the player place a new building in two clicks: the first fixes its position and the second
 * fixes its rotation. Start creates the building and its validation rules. OnUpdate then moves the
 * building every frame, revalidates it, tints it and pushes on-screen feedback. The position
 * either snaps to the nearest path-border or zone-border candidate from BuildingPlacementHelper or
 * falls back to a FreePlacement under the cursor. OnClick only advances while validation passes,
 * and OnCancel steps back one stage or finishes. End destroys the building unless placement
 * reached Complete, and undoes the material, audio and layer changes made in Start.
 */
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;

using Shapes;

using Sirenix.OdinInspector;
using Sirenix.Serialization;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Rendering;
using SpiritLand.BuildingSystem;


[System.Serializable]
public class GenericBuildingTool : BaseInterfaceTool
{
    /// <summary>
    /// Descriptor handed to the building service in Start; it must be set before Start runs, since
    /// every later step works on the controller created from it.
    /// </summary>
    [OdinSerialize, TitleGroup("Parameters")]
    public BuildingDescriptor BuildingDescriptor;

    /// <summary>
    /// Snapping radius passed to the path-border search; it is wider than the zone-border radius,
    /// so a path border can grab the cursor from further away.
    /// </summary>
    private const float SnappingDistancePath = 10.0f;
    private const float SnappingDistanceZoneBorder = 5.0f;
    /// <summary>
    /// Scales the per-frame horizontal mouse axis during the Rotation stage; for example a Mouse X
    /// of 2 adds 0.5 to m_additionalRotation.
    /// </summary>
    private const float RotationSpeed = 0.25f;

    /// <summary>
    /// Stages advance Position, Rotation, Complete through OnClick, and OnCancel can move back from
    /// Rotation to Position.
    /// </summary>
    private enum State
    {
        Position,
        Rotation,
        Complete
    }

    private BuildingController m_controller;


    private State m_state;
    /// <summary>
    /// Stays null until the first Position update that has a cursor position; OnUpdate and OnClick
    /// both do nothing while it is null.
    /// </summary>
    private IBuildingPlacement m_placement;
    /// <summary>
    /// Extra yaw added to the placement's own forward direction; Start resets it, but cancelling
    /// back to Position keeps it.
    /// </summary>
    private float m_additionalRotation;

    private PlacementEffect m_placementEffect;
    private BuildingOrientationFeedback m_orientationFeedback;
    private BuildingAreasFeedback m_areasFeedback;

    /// <summary>
    /// ValidationSystem&lt;T&gt; below is also rebuilt in Start, so each use of the tool gets a
    /// fresh rule set.
    /// </summary>
    private ValidationSystem<BuildingController> m_validationSystem;

    public override void Start() {
        Finished = false;
        m_controller = Game.BuildingService.CreateBuilding(BuildingDescriptor);
        m_validationSystem = new ValidationSystem<BuildingController>();
        // These three rules are run on every update and again on each click.
        m_validationSystem.AddRule(new BuildingRuleCollisionForceGround());
        m_validationSystem.AddRule(new BuildingTerrainHeightRule());
        m_validationSystem.AddRule(new BuildingRuleZoneConnection());

        m_placement = null;
        m_additionalRotation = 0.0f;
        m_state = State.Position;

        m_placementEffect = new PlacementEffect();
        m_orientationFeedback = new BuildingOrientationFeedback();
        m_areasFeedback = new BuildingAreasFeedback();

        // The ghost material is shown until the first update replaces it with the confirm or error
        // material.
        MaterialOverrideComponent.ApplyToObject(m_controller.BuildingComponent.gameObject, Game.Data.BuildingsData.GhostMaterial);
        Game.AudioQueriesService.InGameMix.Start(AudioInGameMix.Id.IGM_FilterMusic);

        // This layer registration is paired with UnregisterLayer in End.
        Game.LayerService.RegisterLayer(ELayerType.TopologyLayer, true);
    }

    public override void OnUpdate(InterfaceToolContext context) {
        // Input over the GUI is ignored, which leaves the building where the last update put it.
        if (context.MouseIsOverGUI) {
            return;
        }
        switch (m_state) {
            case State.Position:
                // Without a cursor position the method returns before moving or validating, so the
                // previous frame's state stays on screen.
                if (!context.HasCursorPosition) {
                    return;
                }

                // Candidates from both helpers are merged so that the single candidate closest to
                // the cursor wins, whichever kind it is.
                IEnumerable<IBuildingPlacement> candidates = Enumerable.Empty<IBuildingPlacement>();
                foreach (var item in BuildingPlacementHelper.PlaceOnPathBorder(context.CursorPosition2D, SnappingDistancePath)) {
                    candidates = candidates.Append(item);
                }
                foreach (var item in BuildingPlacementHelper.PlaceOnZoneBorder(context.CursorPosition2D, SnappingDistanceZoneBorder)) {
                    candidates = candidates.Append(item);
                }

                // Ranks by distance from the candidate's snapped position to the cursor; for
                // example a path candidate 3 units away beats a zone candidate 4 units away. For
                // an empty list, FirstOrDefault on the interface type gives null, which selects
                // free placement.
                IBuildingPlacement placement = candidates.OrderBy(p => Vector2.Distance(p.Position, context.CursorPosition2D)).FirstOrDefault();
                if (placement != null) {
                    m_placement = placement;
                }
                else {
                    m_placement = FreePlacement.Create(context.CursorPosition2D);
                }
                break;
            case State.Rotation:
                // During Rotation m_placement is not recomputed, so the position stays fixed and
                // only the mouse's horizontal movement changes the yaw.
                float value = Input.GetAxis("Mouse X");
                m_additionalRotation += value * RotationSpeed;
                break;
            case State.Complete:
                return;
        }

        if (m_placement == null) {
            return;
        }

        // Position uses the unmodified terrain height, while the tooltip below uses World.Terrain.
        m_controller.BuildingComponent.transform.position = World.UnmodifiedTerrain.Project(m_placement.Position);
        m_controller.BuildingComponent.transform.rotation = Quaternion.LookRotation(m_placement.Forward.FromHorizontal());
        // The extra yaw is multiplied by this factor before it reaches AngleAxis, which takes
        // degrees; for example 0.5 becomes about 28.6 degrees.
        m_controller.BuildingComponent.transform.rotation *= Quaternion.AngleAxis(m_additionalRotation * 57.29578f, Vector3.up);

        // Scene content is refreshed after the transform changes, so the validation rules see the
        // building's current pose.
        m_controller.UpdateSceneContent();

        ValidationResult result = m_validationSystem.Validate(m_controller);

        Interface.ConstructionTooltip.ShowValidationResult(World.Terrain.Project(m_placement.Position), result);

        // The chosen material colour is also reused below as the tint for the area outlines.
        Material mat = result.Valid ? Game.Data.BuildingsData.ConfirmMaterial : Game.Data.BuildingsData.ErrorMaterial;
        MaterialOverrideComponent.ApplyToObject(m_controller.BuildingComponent.gameObject, mat);

        // The same feedback objects are reused each frame: they are re-pointed at the building and
        // pushed again on every update that gets this far.
        m_orientationFeedback.Building = m_controller.BuildingComponent;
        Game.EffectStack.PushEffectThisFrame(m_orientationFeedback);

        m_areasFeedback.Building = m_controller;
        m_areasFeedback.Color = mat.color;
        Game.EffectStack.PushEffectThisFrame(m_areasFeedback);
    }

    public override void OnClick(InterfaceToolContext context) {
        if (m_placement == null) {
            return;
        }

        // The validation runs again here, so a click on an invalid pose is ignored in every stage.
        if (!m_validationSystem.Validate(m_controller).Valid) {
            return;
        }

        switch (m_state) {
            case State.Position:
                m_state = State.Rotation;
                Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.IGS_BuildingConstructionStep);
                break;
            case State.Rotation:
                // Completing stops the music filter, refreshes the scene content once more and
                // calls the controller's Validate. The Complete state keeps End from destroying
                // the building.
                m_state = State.Complete;
                Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.IGS_BuildingConstructionValid);
                Game.AudioQueriesService.InGameMix.Stop(AudioInGameMix.Id.IGM_FilterMusic);

                m_controller.UpdateSceneContent();
                m_controller.Validate();
                Finished = true;
                break;
        }
    }

    public override void OnCancel(InterfaceToolContext context) {
        // Cancel in Position ends the tool, and End then destroys the unfinished building. Cancel
        // in Rotation returns to Position, where the next update recomputes the placement.
        switch (m_state) {
            case State.Position:
                Finished = true;
                break;
            case State.Rotation:
                m_state = State.Position;
                break;
            default:
                break;
        }
    }

    public override void End() {
        // Only a building that reached Complete survives; any other ending removes the
        // controller's building.
        if (m_state != State.Complete) {
            m_controller.Destroy();
        }

        Interface.ConstructionTooltip.Hide();

        Game.LayerService.UnregisterLayer(ELayerType.TopologyLayer);
        Game.AudioQueriesService.InGameMix.Stop(AudioInGameMix.Id.IGM_FilterMusic);

        MaterialOverrideComponent.UnapplyFromObject(m_controller.BuildingComponent.gameObject);
    }
}
