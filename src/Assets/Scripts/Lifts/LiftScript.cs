/*
 * Drives a lift building through its lifecycle. OnStart builds the modifiers for the template's
 * lift type, the gameplay and runtime data, and a Lift object, then hands all of them to that
 * Lift. OnCreate links the Lift between the controller's "Lift Entry" and "Lift Exit" nodes and
 * sets m_created, after which OnUpdate advances it with simulation time. Saving and loading split
 * into parameters (the entry and exit positions) and state. Beyond the name, state is written and
 * read only when the building is Complete.
 */
using System;
using System.Linq;
using Shapes;
using UnityEngine;

public class LiftScript : ASimpleBuildingScript
{
    public LiftTemplateAsset Template;

    internal LiftGameplayData GameplayData;
    internal LiftRuntimeData RuntimeData;

    public Lift Lift { get; private set; }
    public LiftModifiers Modifiers { get; protected set; }

    private bool m_created = false;

    /// <summary>
    /// Reads as closed until OnStart has created GameplayData.
    /// </summary>
    internal override bool m_IsOpen => GameplayData != null && GameplayData.IsOpen;
    /// <summary>
    /// A lift missing a connection at either end counts as a dead end.
    /// </summary>
    internal override bool m_IsDeadEnd => !this.Lift.IsEntryConnected || !this.Lift.IsExitConnected;

    /// <summary>
    /// Uses the same type-to-category mapping as the CreateAndBind calls in OnStart. Gondola lifts
    /// map to CabinLiftCategory, and unknown types fall back to ILiftCategory.
    /// </summary>
    public override Type ModifiableCategory =>
        Template.Type switch
        {
            ELiftType.SurfaceLift => typeof(SurfaceLiftCategory),
            ELiftType.ChairLift => typeof(ChairLiftCategory),
            ELiftType.GondolaLift => typeof(CabinLiftCategory),
            _ => typeof(ILiftCategory)
        };

    public override void OnStart()
    {
        Modifiers = Template.Type switch
        {
            ELiftType.SurfaceLift => LiftModifiers.CreateAndBind<SurfaceLiftCategory>(Game.ModifiableBinder, Game.Data.LiftData.Slots),
            ELiftType.ChairLift => LiftModifiers.CreateAndBind<ChairLiftCategory>(Game.ModifiableBinder, Game.Data.LiftData.Slots),
            ELiftType.GondolaLift => LiftModifiers.CreateAndBind<CabinLiftCategory>(Game.ModifiableBinder, Game.Data.LiftData.Slots),
            _ => LiftModifiers.CreateAndBind<ILiftCategory>(Game.ModifiableBinder, Game.Data.LiftData.Slots)
        };

        GameplayData = new LiftGameplayData(this);
        RuntimeData = new LiftRuntimeData(this, Template, Modifiers);

        // The Lift receives the very instances created above, so the script, the Lift and the
        // building's runtime parameters all share one modifier set and one gameplay and runtime
        // state.
        Lift = new Lift(BuildingController, Template);
        Lift.Modifiers = Modifiers;
        Lift.GameplayData = GameplayData;
        Lift.RuntimeData = RuntimeData;

        BuildingController.BuildingRuntimeParameters.Modifiers = Lift.Modifiers;

        // The base start runs last, once Lift and its data exist.
        base.OnStart();
    }

    public override void OnCreate()
    {
        // The sign stays hidden once the lift is built; OnBeginConstruction shows it again.
        Lift.LiftComponent.SetBuildingSign(false);
        NavigationNode nodeEntry = BuildingController.GetNodeByName("Lift Entry");
        NavigationNode nodeExit = BuildingController.GetNodeByName("Lift Exit");
        Lift.Create(nodeEntry, nodeExit);

        // Set only after Lift.Create, so OnUpdate never advances a lift that has not been linked
        // to its nodes.
        m_created = true;

        base.OnCreate();
    }

    public override void OnBeginConstruction()
    {
        base.OnBeginConstruction();
        Lift.OnBeginConstruction();
        Lift.LiftComponent.SetBuildingSign(true);
    }

    public override void OnDestroy()
    {
        Interface.NotificationSystem.NotifierBuildingWaitingMechanic.UnregisterNotifier(BuildingController.Guid);
        Lift.Destroy();
        base.OnDestroy();
    }

    public override void OnUpdate()
    {
        if (m_created)
        {
            Lift.Update(Game.SimulationSystem.SimulationTime.Elapsed);
        }

        base.OnUpdate();
    }

    /// <summary>
    /// The state block starts from neutral values (no damage, zero timers, open) that stay in place
    /// unless the building is Complete. In that case QualityPriorityLevel also keeps its default of
    /// 0.
    /// </summary>
    public override BuildingSaveData.V1 GetSaveData()
    {
        var parametersSaveData = new LiftParametersSaveData.V2()
        {
            EntryPosition = Lift.Parameters.EntryPosition,
            ExitPosition = Lift.Parameters.ExitPosition
        };
        var stateSaveData = new LiftSaveData.V2()
        {
            Name = (string)Lift.Name,
            CurrentDamage = Guid.Empty,
            RemainingTimeBeforeDamage = 0f,
            RemainingTimeEndDamage = 0f,
            IsOpen = true
        };

        if (BuildingController.State == BuildingState.Complete)
        {
            stateSaveData.ChairSystemState = new LiftSaveData.ChairSystemData()
            {
                ChairsTime = Lift.ChairSystem.Chairs
                    .Select(c => c.Time).ToList()
            };
            // Guid.Empty marks "no current damage", and LoadState passes it back through
            // GetDamageFromId.
            stateSaveData.CurrentDamage = GameplayData.CurrentDamage == null ? Guid.Empty : GameplayData.CurrentDamage.Id;
            stateSaveData.RemainingTimeBeforeDamage = GameplayData.RemainingTimeBeforeDamage;
            stateSaveData.RemainingTimeEndDamage = GameplayData.RemainingTimeEndDamage;
            stateSaveData.IsOpen = GameplayData.IsOpen;
            stateSaveData.QualityPriorityLevel = Lift.Durability.Priority;
        }

        return new BuildingSaveData.V1()
        {
            Guid = BuildingController.Guid,
            BuildingParameters = SaveUtility.AsDataBlock(parametersSaveData),
            BuildingState = SaveUtility.AsDataBlock(stateSaveData)
        };
    }

    /// <summary>
    /// The entry direction is not saved but rebuilt from the two positions: an entry at (0,0) and
    /// an exit at (3,4) give a direction of (0.6,0.8). The scene content is refreshed after the
    /// parameters change and before construction begins.
    /// </summary>
    public override void LoadParameters(SaveDataBlock parametersData)
    {
        LiftParametersSaveData.V2 parameters = parametersData.As<LiftParametersSaveData.V2>();
        var liftParams = new LiftBuildParameters()
        {
            ExitPosition = parameters.ExitPosition,
            EntryPosition = parameters.EntryPosition,
            EntryDirection = (parameters.ExitPosition - parameters.EntryPosition).normalized,
            HasEntry = true,
            HasExit = true
        };
        Lift.UpdateParameters(liftParams);
        BuildingController.UpdateSceneContent();
        Lift.OnBeginConstruction();
    }

    public override void LoadState(SaveDataBlock stateData)
    {
        LiftSaveData.V2 state = stateData.As<LiftSaveData.V2>();
        Lift.Name.Set(state.Name);
        // Checks the same Complete condition as GetSaveData, so the fields read here are the ones
        // that were written.
        if (BuildingController.State == BuildingState.Complete)
        {
            Lift.ChairSystem.RestoreState(state.ChairSystemState.ChairsTime);
            GameplayData.RemainingTimeBeforeDamage = state.RemainingTimeBeforeDamage;
            GameplayData.RemainingTimeEndDamage = state.RemainingTimeEndDamage;
            Lift.SetCurrentDamage(Lift.Template.GetDamageFromId(state.CurrentDamage));
            GameplayData.IsOpen = state.IsOpen;
            Lift.Durability.Priority = state.QualityPriorityLevel;
        }
    }

    /// <summary>
    /// Only the template is copied; modifiers, data and the Lift are rebuilt when the clone's
    /// OnStart runs.
    /// </summary>
    public override IBuildingScript Clone()
    {
        return new LiftScript()
        {
            Template = Template
        };
    }
}
