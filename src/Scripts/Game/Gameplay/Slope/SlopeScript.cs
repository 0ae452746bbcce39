/*
 * Connects a Slope to the building lifecycle. OnStart creates the slope from the
 * BuildingController, and OnUpdate advances it with elapsed simulation time. The construction,
 * creation and destruction hooks forward to the slope and toggle its building sign. Saving splits
 * into parameters (the path geometry) and state (name, open flag, ratings and falling timer), each
 * wrapped as a V1 data block. Loading restores geometry through the creation controller, and
 * LoadState writes into GameplayData, which must already exist.
 */
using System;
using DORBEDEX.Unity.Geometry.Curves;
using UnityEngine;
using UnityEngine.Rendering;
using Random = System.Random;
using Shapes;

public class SlopeScript : BaseBuildingScript
{
    public Slope Slope { get; private set; }

    public float Width = 1f;

    public override void OnStart()
    {
        // Every other hook uses Slope, so this has to run before any of them.
        Slope = new Slope(BuildingController);

        base.OnStart();
    }


    public override void OnUpdate()
    {
        Slope.Update(Game.SimulationSystem.SimulationTime.Elapsed);

        base.OnUpdate();
    }


    public void OnPathChanged()
    {

    }

    public override void OnBeginConstruction()
    {
        Slope.Build();
        Slope.SlopeComponent.SetBuildingSign(true);
        base.OnBeginConstruction();
    }

    public override void OnCreate()
    {
        Slope.Create();
        Slope.SlopeComponent.SetBuildingSign(false);
        base.OnCreate();
    }

    public override void OnDestroy()
    {
        // Removes this building's waiting-snowgroomer notifier and completes the slope's agents
        // before the slope itself is destroyed.
        Interface.NotificationSystem.NotifierBuildingWaitingSnowgroomer.UnregisterNotifier(BuildingController.Guid);
        if(Slope.AgentSystem!= null)
        {
            Slope.AgentSystem.CompleteAllAgents();
        }
        Slope.Destroy();
        base.OnDestroy();
    }
    /// <summary>
    /// Returns a fresh script with no Slope, which it only gets once OnStart runs.
    /// </summary>
    public override IBuildingScript Clone()
    {
        return new SlopeScript();
    }

    public override BuildingSaveData.V1 GetSaveData()
    {
        BuildingSaveData.V1 saveData = new BuildingSaveData.V1();

        SlopePathGeometry geometry = Slope.CreationController.Geometry;

        var v1Params = new SlopeSaveParameters.V1()
        {
            Start = geometry.Start.Position,
            End = geometry.End.Position,
            CenterCurvePoints = geometry.CenterCurvePoints,
            IsEmpty = geometry.IsEmpty,
            IsSinglePoint = geometry.IsSinglePoint,
            LeftWidth = geometry.LeftWidth,
            RightWidth = geometry.RightWidth
        };
        // Ratings are stored as ints and cast back to SlopeRating in LoadState.
        var v1State = new SlopeSaveState.V1()
        {
            SlopeName = Slope.Name,
            IsOpen = Slope.GameplayData.IsOpen,
            SlopeDefautRating = (int)Slope.GameplayData.DefaultRating,
            SlopeSeletectedRating = (int)Slope.GameplayData.SelectedRating,
            RemaingTimeBeforeFalling = Slope.GameplayData.RemaingTimeBeforeFalling,
        };

        saveData.BuildingParameters = SaveUtility.AsDataBlock(v1Params);
        saveData.BuildingState = SaveUtility.AsDataBlock(v1State);
        return saveData;
    }

    public override void LoadParameters(SaveDataBlock parametersData)
    {

        var parameters = parametersData.As<SlopeSaveParameters.V1>();

        var geometry = new SlopePathGeometry()
        {
            Start = new SlopePathExtremity() { Position = parameters.Start },
            End = new SlopePathExtremity() { Position = parameters.End },
            CenterCurvePoints = parameters.CenterCurvePoints,
            IsEmpty = parameters.IsEmpty,
            IsSinglePoint = parameters.IsSinglePoint,
            LeftWidth = parameters.LeftWidth,
            RightWidth = parameters.RightWidth
        };

        Slope.CreationController.SetTemporaryGeometry(geometry);
        Slope.CreationController.Create(geometry);
    }

    public override void LoadState(SaveDataBlock stateData)
    {
        var state = stateData.As<SlopeSaveState.V1>();

        Slope.Name.Set(state.SlopeName);
        Slope.GameplayData.IsOpen = state.IsOpen;

        // rating
        Slope.GameplayData.DefaultRating = (SlopeRating)state.SlopeDefautRating;
        // A saved None default rating is recomputed from the slope, and a None selected rating
        // falls back to the default. So when both are None, the selection becomes the computed
        // default.
        if (state.SlopeDefautRating == (int)SlopeRating.None)
        {
            Slope.GameplayData.DefaultRating = Slope.GameplayData.ComputeDefaulRating();
        }
        if (state.SlopeSeletectedRating == (int)SlopeRating.None)
        {
            Slope.SetSelectedRating(Slope.GameplayData.DefaultRating);
        } else
        {
            Slope.SetSelectedRating((SlopeRating)state.SlopeSeletectedRating);
        }

        Slope.GameplayData.RemaingTimeBeforeFalling = state.RemaingTimeBeforeFalling;
    }
}
