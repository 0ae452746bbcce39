/*
 * Drives interactive placement of a new ski slope as a small state machine over sub-tools. Start
 * creates the control-point and path-geometry builders, the snapping cursor and a slope building
 * whose creation controller holds the preview. It maps PlaceStart, PlacePoint and ModifyGeometry
 * to sub-tools, each with a back-reference to this tool. Every frame OnUpdate starts or ends the
 * sub-tool for CurrentState, passes it the frame and pushes SlopePathGeometryNew to the creation
 * controller. It then highlights paths at the start and end points and validates the slope.
 * Complete creates the slope, and End tears down the preview in any other state.
 */
using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using UnityEngine;
using SpiritLand.BuildingSystem;

public class SlopeCreationTool : BaseInterfaceTool
{
	public SlopeCreationPoints SlopeCreationPoints;
	public SlopeCreationPointsBuilder SlopeCreationBuilder;
	public SampledCurve ModifiedCurve;
	public SlopePathGeometry SlopeGeometry;
	public SlopePathGeometry SlopePathGeometryNew;
	public SlopePathGeometryBuilder SlopePathGeometryNewBuilder;
	public bool IsValid;
	public ConstructionCursor Cursor;
	public SlopeConstructionCursorComponent CursorObject;
	public SlopeCursorBuilder CursorBuilder;
	public float StepDistance;
	public State CurrentState;
	public BuildingDescriptor SlopeBuildingDescriptor;
	public float SlopeWidth = 4f;

	private Dictionary<State, ISubInterfaceTool<SlopeCreationTool>> m_subTools;
	private ISubInterfaceTool<SlopeCreationTool> m_currentSubTool;
	private BuildingController m_slopeController;
	private SlopeCreationController m_slopeCreationController;

	public enum State
	{
		None = 0,
		PlaceStart = 1,
		PlacePoint = 2,
		ModifyGeometry = 3,
		Complete = 4,
		Canceled = 5,
	}

	public override void Start()
	{
		Finished = false;
		// StepDistance must be set before the path builder below is constructed, because the
		// builder receives its value, 4, as an argument.
		StepDistance = 4f;

		SlopeCreationPoints = new SlopeCreationPoints();
		SlopeCreationBuilder = new SlopeCreationPointsBuilder(SlopeCreationPoints);
		SlopeGeometry = new SlopePathGeometry { IsEmpty = true };
		SlopePathGeometryNew = new SlopePathGeometry { IsEmpty = true };
		SlopePathGeometryNewBuilder = new SlopePathGeometryBuilder(SlopePathGeometryNew, StepDistance, SlopeWidth);

		Cursor = new ConstructionCursor();
		Cursor.SnapToPathEdge = true;
		Cursor.SnapToZoneEdge = true;
		Cursor.SnapDistance = 4f;
		CursorBuilder = new SlopeCursorBuilder();

		// The radius is written onto the loaded prefab before instantiating, so the cursor copy
		// starts at half the slope width, 2 with the default width of 4.
		SlopeConstructionCursorComponent cursorPrefab = Resources.Load<SlopeConstructionCursorComponent>("Prefabs/SlopeConstructionCursor");
		cursorPrefab.Radius = SlopeWidth / 2f;
		CursorObject = Game.WorldService.Instantiate<SlopeConstructionCursorComponent>("Interface", cursorPrefab);

		m_subTools = new Dictionary<State, ISubInterfaceTool<SlopeCreationTool>>();
		m_subTools[State.PlaceStart] = new Snowtopia.Slope.Construction.PlaceStart();
		m_subTools[State.PlacePoint] = new Snowtopia.Slope.Construction.PlacePoint();
		m_subTools[State.ModifyGeometry] = new Snowtopia.Slope.Construction.ModifyGeometry();
		m_currentSubTool = null;

		foreach (ISubInterfaceTool<SlopeCreationTool> subTool in m_subTools.Values)
		{
			subTool.SlopeCreationTool = this;
		}

		// No sub-tool is running yet; the PlaceStart sub-tool gets Start on the first OnUpdate not
		// over the GUI, because it differs from the null m_currentSubTool.
		CurrentState = State.PlaceStart;

		m_slopeController = Game.BuildingService.CreateBuilding(SlopeBuildingDescriptor, default(System.Guid));
		Slope slope = m_slopeController.GameObject.GetComponent<SlopeComponent>().Slope;
		m_slopeCreationController = slope.CreationController;

		Game.AudioQueriesService.InGameMix.Start(AudioInGameMix.Id.IGM_FilterMusic);
		IsValid = false;
		Game.LayerService.RegisterLayer(ELayerType.TopologyLayer, true);
	}

	public override void OnUpdate(InterfaceToolContext context)
	{
		// While the pointer is over the GUI the whole frame is skipped, including validation and
		// the Canceled and Complete checks at the end.
		if (context.MouseIsOverGUI)
			return;

		ISubInterfaceTool<SlopeCreationTool> subTool = null;
		if (m_subTools.ContainsKey(CurrentState))
			subTool = m_subTools[CurrentState];

		// A change is detected against the sub-tool running last frame: the old one gets End
		// before the new one gets Start. A state without a sub-tool, such as Complete, leaves none
		// running.
		if (m_currentSubTool != subTool)
		{
			if (m_currentSubTool != null)
				m_currentSubTool.End();

			m_currentSubTool = subTool;

			if (m_currentSubTool != null)
			{
				m_currentSubTool.Start();
				Core.Debug["Slope/Creation"].Log.Write("Changing sub-tool: " + m_currentSubTool.GetType().Name);
			}
		}

		if (m_currentSubTool != null)
			m_subTools[CurrentState].Update(context);

		CursorObject.Rebuild();
		UpdateGeometry();

		// The start point is highlighted where it meets existing paths: at a path node each
		// connected path is marked at the curve time closest to the node, and a point lying on a
		// path is marked at its stored PathTime. The end point gets the same treatment below.
		if (SlopeCreationPoints.Start != null && SlopeCreationPoints.Start.PathNode != null)
		{
			NavigationPathNode startNode = SlopeCreationPoints.Start.PathNode;
			foreach (NavigationPath path in startNode.ConnectedPaths)
			{
				float time = path.Geometry.Curve.GetClosestPoint(startNode.Position).Time;
				ICurve curve = path.Geometry.Curve;
				Game.EffectStack.PushEffectThisFrame(new SlopeConnectionEffect { Curve = curve, Time = time });
			}
		}

		if (SlopeCreationPoints.Start != null && SlopeCreationPoints.Start.Path != null)
		{
			Game.EffectStack.PushEffectThisFrame(new SlopeConnectionEffect
			{
				Curve = SlopeCreationPoints.Start.Path.Geometry.Curve,
				Time = SlopeCreationPoints.Start.PathTime
			});
		}

		if (SlopeCreationPoints.End != null && SlopeCreationPoints.End.PathNode != null)
		{
			NavigationPathNode endNode = SlopeCreationPoints.End.PathNode;
			foreach (NavigationPath path in endNode.ConnectedPaths)
			{
				float time = path.Geometry.Curve.GetClosestPoint(endNode.Position).Time;
				ICurve curve = path.Geometry.Curve;
				Game.EffectStack.PushEffectThisFrame(new SlopeConnectionEffect { Curve = curve, Time = time });
			}
		}

		if (SlopeCreationPoints.End != null && SlopeCreationPoints.End.Path != null)
		{
			Game.EffectStack.PushEffectThisFrame(new SlopeConnectionEffect
			{
				Curve = SlopeCreationPoints.End.Path.Geometry.Curve,
				Time = SlopeCreationPoints.End.PathTime
			});
		}

		// The rule set is rebuilt and run against the preview slope each frame, so IsValid and the
		// tooltip follow the latest geometry.
		ValidationSystem<Slope> validation = new ValidationSystem<Slope>();
		validation.AddRule(new SlopeCollisionsRule());
		validation.AddRule(new SlopeDownhillRule());

		Slope slope = m_slopeController.GameObject.GetComponent<SlopeComponent>().Slope;
		ValidationResult result = validation.Validate(slope);

		ConstructionTooltip tooltip = Interface.ConstructionTooltip;
		if (context.HasCursorPosition)
			tooltip.SetPosition(context.CursorPosition3D);

		// The text is taken from the first error, but the tooltip shows only when the slope has
		// geometry and gameplay data and failed validation.
		tooltip.SetText(result.Errors.FirstOrDefault().ErrorString);
		tooltip.Hide();
		if (slope.GeometryData != null && slope.GameplayData != null && !result.Valid)
			tooltip.Show();

		IsValid = result.Valid;
		if (!IsValid)
			CursorObject.SetMode(SlopeConstructionCursorComponent.Mode.Error);

		// A cancel drops m_currentSubTool without calling its End and returns to PlaceStart, so on
		// the next frame the null-versus-PlaceStart mismatch starts the PlaceStart sub-tool
		// afresh.
		if (CurrentState == State.Canceled)
		{
			m_currentSubTool = null;
			CurrentState = State.PlaceStart;
		}

		// CurrentState stays Complete, so End keeps the created building instead of cancelling and
		// destroying it.
		if (CurrentState == State.Complete)
		{
			CompleteSlope();
			Finished = true;
		}
	}

	private void UpdateGeometry()
	{
		m_slopeCreationController.SetTemporaryGeometry(SlopePathGeometryNew);
	}

	public override void OnClick(InterfaceToolContext context)
	{
		if (m_subTools.ContainsKey(CurrentState))
			m_subTools[CurrentState].Click(context);
	}

	public override void OnCancel(InterfaceToolContext context)
	{
		// In None or PlaceStart, cancel ends the tool and stops the music filter started in Start;
		// in later states the current sub-tool handles the cancel.
		if (CurrentState == State.None || CurrentState == State.PlaceStart)
		{
			Game.AudioQueriesService.InGameMix.Stop(AudioInGameMix.Id.IGM_FilterMusic);
			Finished = true;
			return;
		}

		if (m_subTools.ContainsKey(CurrentState))
			m_subTools[CurrentState].Cancel(context);
	}

	public override void End()
	{
		Object.Destroy(CursorObject.gameObject);

		// Ending in any state but Complete discards the preview building and its creation data.
		if (CurrentState != State.Complete)
		{
			m_slopeCreationController.Cancel();
			m_slopeController.Destroy();
		}

		Interface.ConstructionTooltip.Hide();
		Game.LayerService.UnregisterLayer(ELayerType.TopologyLayer);
	}

	private void CompleteSlope()
	{
		Game.AudioQueriesService.InGameMix.Stop(AudioInGameMix.Id.IGM_FilterMusic);
		Game.AudioQueriesService.PlayOneShot("event:/IGS_Ski_run_Build_TypeC", default(Vector3), false);
		// The slope is created from the creation controller's own Geometry, not from
		// SlopePathGeometryNew directly.
		m_slopeCreationController.Create(m_slopeCreationController.Geometry);
		m_slopeController.Validate();
	}

	public void RebuildGeometryFromControlPoints()
	{
		MeshBuilder renderer = Core.Debug["Slope/Construction"].Renderer;

		// Each control point is debug-drawn as a sphere with a direction arrow: red normally, deep
		// green where Virtual marks it. Virtual is indexed alongside Points and needs at least as
		// many entries.
		for (int i = 0; i < SlopeCreationPoints.Points.Count; i++)
		{
			renderer.Parameters.LineColor = ColorPalette.Red;
			if (SlopeCreationPoints.Virtual[i])
				renderer.Parameters.LineColor = ColorPalette.DeepGreen;

			Vector3 position = World.Terrain.Project(SlopeCreationPoints.Points[i].Position);
			renderer.WireSphere(position, 1.6f);
			renderer.Arrow(position, position + 3f * VectorHelper.FromHorizontal(SlopeCreationPoints.Points[i].Direction) * 3f, 1.6f);
		}

		// The builder was constructed around SlopePathGeometryNew, the object that UpdateGeometry
		// hands to the creation controller every frame.
		SlopePathGeometryNewBuilder.UpdateCreationPoint(SlopeCreationPoints);
	}
}
