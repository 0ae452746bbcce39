/*
 * Ties a ski slope's building to its geometry, navigation, gameplay and audio state, and drives it
 * each frame. The constructor wires the SlopeComponent and three controllers to this object and
 * allocates empty geometry buffers. Build numbers the slope and places its props. Create opens it,
 * computes ratings, registers it with the resort and adds the agent and durability aspects before
 * setting Complete. Update branches on Complete: finished slopes recompute open state, run
 * periodic group falls, density and wear and pick an overlay, while unfinished ones only show a
 * local rating. Destroy unregisters what the slope added to shared services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using Vector3 = UnityEngine.Vector3;
using Color = UnityEngine.Color;

public class Slope
{
	/// <summary>
	/// Shared by all slopes and only incremented, in Build, so each built slope gets the next
	/// number as its Id: the first is "1", the second "2".
	/// </summary>
	private static int SlopeCount = 0;

	/// <summary>
	/// Set only at the end of Create. Update uses it to choose between the complete and unfinished
	/// paths, and Destroy uses it to decide whether navigation borders are marked dirty.
	/// </summary>
	public bool Complete;

	public bool AudioFocus
	{
		get { return m_audioFocus; }
	}

	public SlopeCreationController CreationController { get; private set; }

	public SlopeNavigationController NavigationController { get; private set; }

	public SlopeGameplayController GameplayController { get; private set; }

	public string Id { get; private set; }

	public ElementName Name => this.BuildingController.Name;

	public Guid Guid => this.BuildingController.Guid;

	public SampledCurve ControlCurve { get; set; }

	public SlopeGameplayData GameplayData { get; set; }

	public SlopeGeometryData GeometryData { get; set; }

	public SlopeComponent SlopeComponent;

	public TerrainModificationPath TerrainPath;

	public DurabilityAspect DurabilityAspect { get; private set; }

	public NavigationPath NavigationPath;

	public NavigationNode NavigationEntryNode;

	public NavigationNode NavigationExitNode;

	public List<SlopeNavigationSection> SlopeNavigationSections;

    public Vector3 EntryPosition
    {
        // Requires NavigationEntryNode to be set; the node position is projected onto the terrain
        // surface.
        get { return World.Terrain.Project(NavigationEntryNode.Position); }
    }

    public Vector3 ExitPosition
    {
        get { return World.Terrain.Project(NavigationExitNode.Position); }
    }

	public SlopeAgentSystem AgentSystem;

	public SlopeConstructionState ConstructionState;

	public SpatialContainerPolygon CollisionsPolygon;
	
	public GameObject SelectionColliderObject;

	public SlopeOverlayComponent OverlayComponent;

	public BuildingController BuildingController;
	private GameObject m_entrySign;
	private GameObject m_exitSign;

	private GameObject m_difficultyLeftSign;
	private GameObject m_difficultyRightSign;


	#region Audio

	/// <summary>
	/// An end counts as connected if its node has a zone visitor service, or if the first path node
	/// links to paths both arriving and leaving. The single | evaluates both checks on every read.
	/// </summary>
	public bool IsEntryConnected
	{
		get
		{
			return this.IsNodeConnectedToZoneService(this.NavigationEntryNode)
			       | this.IsNotDeadEnd(this.NavigationPath.Nodes.First());
		}
	}

	public bool IsExitConnected
	{
		get
		{
			// Same test as IsEntryConnected, applied to the exit node and the last path node.
			return this.IsNodeConnectedToZoneService(this.NavigationExitNode)
			       | this.IsNotDeadEnd(this.NavigationPath.Nodes.Last());
		}
	}


	bool m_audioFocus;

	#endregion

	/// <summary>
	/// The SlopeComponent is initialised with this object before anything else, so its Entry and
	/// Exit are ready. The controllers are created after the data containers they reach through
	/// this object. The intervention handler subscribed here is removed in Destroy.
	/// </summary>
	public Slope(BuildingController buildingController)
	{
		this.BuildingController = buildingController;

		this.SlopeComponent = this.BuildingController.BuildingComponent.GetComponent<SlopeComponent>();
		this.SlopeComponent.Initialise(this);
		this.Name.Set(LocalizationManager.GetTranslation("SLOPE_NAME"));

		this.BuildingController.BuildingRuntimeParameters.SelectionContentType = typeof(SlopeSelectionContent);

		this.ConstructionState = SlopeConstructionState.Creation;
		this.ControlCurve = new SampledCurve();

		// Buffers start empty. CreateSignDifficulty and DebugGeometry index Path and
		// AdjustedElevation items, so those buffers must be filled before either runs.
		this.GeometryData = new SlopeGeometryData();
		this.GeometryData.Path = new IterationBuffer<PositionAndBorders2D>();
		this.GeometryData.RawElevation = new IterationBuffer<Vector3>();
		this.GeometryData.AdjustedElevation = new IterationBuffer<PositionAndDirection3D>();
		this.GeometryData.Constraints = new IterationBuffer<PathConstraint>();
		this.GeometryData.ConstraintStrength = new IterationBuffer<float>();

		this.GameplayData = new SlopeGameplayData(this);
		this.GameplayData.PointsNew = new List<SlopeGameplayDataPoint>();

		this.CreationController = new SlopeCreationController(this);
		this.NavigationController = new SlopeNavigationController(this);
		this.GameplayController = new SlopeGameplayController(this);

		this.GameplayController.OnInterventionStateChanged += OnCheckInterventionStateChanged;

		this.OverlayComponent = SlopeOverlayComponent.Create(this, Game.Data.SlopeData.PathOverlayMaterial);

		this.BuildingController.BuildingRuntimeParameters.CameraTarget = new SlopeCameraTarget(this);
	}


	public void Build()
    {
	    // Pre-increment, so the first built slope gets Id "1" and the name "<translated name> #1".
	    this.Id = (++SlopeCount).ToString();
	    this.Name.Set(LocalizationManager.GetTranslation("SLOPE_NAME") + " #" + this.Id);

	    this.SlopeComponent.Build();
    }

	/// <summary>
	/// Must run after the geometry Path has at least one sample, since SetSelectedRating places
	/// signs from Path.Items[0]. Complete is set last, after DurabilityAspect exists, because
	/// UpdateCompleteSlope reads DurabilityAspect.
	/// </summary>
	public void Create()
	{
		this.GameplayData.IsOpen = true;
		// Starts the countdown to the first group-fall check with a random value from the
		// configured range.
		this.GameplayData.RemaingTimeBeforeFalling = Game.Data.SlopeData.TimeBeforeFalling.RandomValue();

		this.GameplayData.DefaultRating = this.GameplayData.ComputeDefaulRating();
		this.GameplayData.CurrentRating = this.GameplayData.ComputeCurrentRating();
		// SelectedRating is assigned here and again in SetSelectedRating below; the second call
		// also builds the difficulty signs.
		this.GameplayData.SelectedRating = this.GameplayData.DefaultRating;

		this.GameplayData.Length = this.ControlCurve.Length;
		this.GameplayData.IsOpen = true;
		this.SetSelectedRating(this.GameplayData.DefaultRating);

		Game.ResortService.Slopes.Add(this);
		this.BuildingController.GameElement.AddAspect(this.AgentSystem);

		// Starts at full durability (1.0). The repair target converts a percent maximum to 0..1;
		// for example, a maximum of 80 gives 0.8.
		this.DurabilityAspect = new DurabilityAspect(1.0f)
		{
			InterventionNormalized = Game.Data.SlopeData.DefaultQuality.Data.InterventionValueNormalized,
			RepairTargetNormalized = Game.Data.SlopeData.DefaultQuality.Data.Range.MaxValue / 100.0f,
			Priority = Game.Data.SlopeData.DefaultPriority.Data.Value
		};
		this.BuildingController.GameElement.AddAspect(this.DurabilityAspect);
		this.GameplayController.RegisterDurabilityAspect();

		this.Complete = true;
	}

	public void SetSelectedRating(SlopeRating a_rating)
	{
		this.GameplayData.SelectedRating = a_rating;
		CreateSignDifficulty();
	}

	/// <summary>
	/// Replaces the pair of difficulty signs. Old ones are always destroyed, and new ones are made
	/// only if SignDifficulty holds a non-null prefab for the selected rating, so a missing entry
	/// leaves the slope with no signs.
	/// </summary>
	private void CreateSignDifficulty()
	{
		if(this.m_difficultyLeftSign != null)
			UnityEngine.Object.DestroyImmediate(this.m_difficultyLeftSign.gameObject);
		
		if(this.m_difficultyRightSign != null)
			UnityEngine.Object.DestroyImmediate(this.m_difficultyRightSign.gameObject);

		if (this.SlopeComponent.SignDifficulty.ContainsKey(this.GameplayData.SelectedRating) && this.SlopeComponent.SignDifficulty[this.GameplayData.SelectedRating] != null)
		{
			// Each sign sits 15% of the way from a border toward the centre of the first path
			// sample. For example, a left border at x 0 and a centre at x 10 gives x 1.5.
			float k = 0.15f;
			
			this.m_difficultyLeftSign = UnityEngine.Object.Instantiate(this.SlopeComponent.SignDifficulty[this.GameplayData.SelectedRating], this.SlopeComponent.transform);
			this.m_difficultyLeftSign.transform.position = World.Terrain.Project((Vector2)Vector2.Lerp(this.GeometryData.Path.Items[0].LeftBorder, this.GeometryData.Path.Items[0].Center, k));
			// Looking at the position minus the start direction turns the sign to face against the
			// curve's direction at its start.
			this.m_difficultyLeftSign.transform.LookAt(this.m_difficultyLeftSign.transform.position - ((Vector3)this.ControlCurve.GetPointAtDistance(0f).Direction.FromHorizontal()));

			this.m_difficultyRightSign = UnityEngine.Object.Instantiate(this.SlopeComponent.SignDifficulty[this.GameplayData.SelectedRating], this.SlopeComponent.transform);
			this.m_difficultyRightSign.transform.position = World.Terrain.Project((Vector2)Vector2.Lerp(this.GeometryData.Path.Items[0].RightBorder, this.GeometryData.Path.Items[0].Center, k)); ;
			this.m_difficultyRightSign.transform.LookAt(this.m_difficultyRightSign.transform.position - ((Vector3)this.ControlCurve.GetPointAtDistance(0f).Direction.FromHorizontal()));
		}
	}

	/// <summary>
	/// Undoes the registrations made during creation. The null and membership checks let this run
	/// on a slope whose paths, mesh or polygon were never set.
	/// </summary>
	public void Destroy()
	{
		this.GameplayController.OnInterventionStateChanged -= this.OnCheckInterventionStateChanged;

		if (this.NavigationPath != null)
		{
			this.NavigationController.Destroy();
			Game.NavigationGeometryService.RemovePath(this.NavigationPath);
		}

		if (this.TerrainPath != null) {
			World.TerrainSystem.UnregisterPermanentModifier(this.TerrainPath);
			this.TerrainPath = null;
		}

		if (this.GeometryData != null && this.GeometryData.PathMesh != null)
		{
			this.GeometryData.PathMesh.Clear();
		}

		if (this.CollisionsPolygon != null)
		{
			World.SpatialContainer.Unregister(this.CollisionsPolygon);
		}

		if (Game.ResortService.Slopes.Contains(this))
		{
			Game.ResortService.Slopes.Remove(this);
		}

		// Borders are marked dirty only for slopes that reached Complete.
		if (this.Complete)
		{
			Game.NavigationGeometryService.MarkBordersDirty();
		}
	}

	public void Update(float deltaTime)
	{
		if (this.Complete)
			this.UpdateCompleteSlope(deltaTime);
		else
			this.UpdateUnfinishedSlope(deltaTime);

		this.UpdateAudio();

		// The debug drawing below runs only while this debug channel's renderer is enabled: raw
		// elevation in red, adjusted elevation in blue and constraints in green.
		var mb = Core.Debug["Slope/Creation/Center3D"].Renderer;

		if (this.GeometryData != null && mb.Enabled)
		{
			this.DebugGeometry();

			mb.Parameters.LineColor = ColorPalette.Red;
			mb.Line(this.GeometryData.RawElevation);
			mb.Parameters.LineColor = ColorPalette.MediumBlue;
			mb.Line(this.GeometryData.AdjustedElevation.Select(e => e.Position));
			mb.Parameters.LineColor = ColorPalette.DeepGreen;

			for (int i = 0; i < this.GeometryData.Constraints.Count; i++)
			{
				const float height = 10.0f;
				const float length = 15.0f;

				PathConstraint constraint = this.GeometryData.Constraints.Items[i];

				// A constraint with equal start and end distances is a single point, drawn as a
				// sphere with an arrow; otherwise a tube spans the range with the arrow at its
				// end. Markers are raised 10 units, and the 15-unit arrow points along the
				// horizontal direction tilted down by the constraint gradient.
				if (constraint.DistanceStart == constraint.DistanceEnd)
				{
					Vector3 p0 = World.Terrain.Project(this.ControlCurve.GetAtDistance(constraint.DistanceStart));
					Vector3 direction = this.ControlCurve.GetPointAtDistance(constraint.DistanceStart).Direction.FromHorizontal() - constraint.Gradient * Vector3.up;
					mb.WireSphere(p0 + height * Vector3.up, 2.0f);
					mb.Arrow(p0 + height * Vector3.up, p0 + height * Vector3.up + length * direction, 2.0f);
				}
				else
				{
					Vector3 p0 = World.Terrain.Project(this.ControlCurve.GetAtDistance(constraint.DistanceStart));
					Vector3 p1 = World.Terrain.Project(this.ControlCurve.GetAtDistance(constraint.DistanceEnd));
					Vector3 direction = this.ControlCurve.GetPointAtDistance(constraint.DistanceStart).Direction.FromHorizontal() - constraint.Gradient * Vector3.up;
					mb.Tube(p0 + height * Vector3.up, p1 + height * Vector3.up, 2.0f);
					mb.Arrow(p1 + height * Vector3.up, p1 + height * Vector3.up + length * direction, 2.0f);
				}
			}
		}
	}

	/// <summary>
	/// Mirrors the intervention state into the slope's sign and the snowgroomer notifier. Only
	/// AskForIntervention registers this building; every other state unregisters it.
	/// </summary>
	private void OnCheckInterventionStateChanged(ESlopeInterventionState a_newState)
	{
		this.SlopeComponent.SetInterventionSign(a_newState);

		if (a_newState == ESlopeInterventionState.AskForIntervention)
		{
			Interface.NotificationSystem.NotifierBuildingWaitingSnowgroomer.RegisterNotifier(this.BuildingController.Guid, (this.BuildingController.Script as SlopeScript).m_ActionZoom);
		}
		else
		{
			Interface.NotificationSystem.NotifierBuildingWaitingSnowgroomer.UnregisterNotifier(this.BuildingController.Guid);
		}
	}

	/// <summary>
	/// Runs each frame once Complete, in this order: open state, group falls, density, durability
	/// wear, then overlay choice.
	/// </summary>
	private void UpdateCompleteSlope(float deltaTime)
	{
		// The slope is open only when both ends are connected; the same flags drive the
		// not-connected signs below.
		this.GameplayData.IsOpen = true;
		if (!this.IsEntryConnected || !this.IsExitConnected)
		{
			this.GameplayData.IsOpen = false;
		}

		this.SlopeComponent.SetEntryNoConnectedStatus(!this.IsEntryConnected);
		this.SlopeComponent.SetExitNoConnectedStatus(!this.IsExitConnected);

		// When the countdown runs out, each section with enough visitors rolls for a group fall,
		// then the countdown is reset. Otherwise it counts down by elapsed game hours rather than
		// by deltaTime.
		if(this.GameplayData.RemaingTimeBeforeFalling <= 0.0f)
		{
			foreach (var key in this.AgentSystem.m_agentsInParts.Keys)
			{
				Core.Debug["Gameplay"].Log.Write($"{this.AgentSystem.m_agentsInParts[key].Count} visitors for slice of slope");
				// Checking minimal visitor probability for group falling
				if(this.AgentSystem.m_agentsInParts[key].Count >= Game.Data.SlopeData.VisitorPerSliceForMinOccupency)
				{
					float normalizedOccupency = 1.0f;

					// how much visitor are in the section in comparaison to between min and max value
					if(this.AgentSystem.m_agentsInParts[key].Count < Game.Data.SlopeData.VisitorPerSliceForMaxOccupency)
					{
						// Maps the count linearly between the min and max thresholds. For example,
						// min 4, max 10 and 7 visitors gives (7 - 4) / 6 = 0.5; counts at or above
						// max keep 1.0.
						float numVisitor = this.AgentSystem.m_agentsInParts[key].Count - Game.Data.SlopeData.VisitorPerSliceForMinOccupency;
						float range = Game.Data.SlopeData.VisitorPerSliceForMaxOccupency - Game.Data.SlopeData.VisitorPerSliceForMinOccupency;
						normalizedOccupency = numVisitor / range;
					}
					// The configured curve turns occupancy into a fall probability, which is
					// compared against a uniform roll between 0 and 1.
					float probabilityUserIsFalling = Game.Data.SlopeData.FallingProbability.Evaluate(normalizedOccupency);
					float currentRandomResult = UnityEngine.Random.Range(0.0f, 1.0f);

					Core.Debug["Gameplay"].Log.Write($"Normalized probability of falling is ({currentRandomResult} / {probabilityUserIsFalling})");

					if(currentRandomResult < probabilityUserIsFalling)
					{
						// Unity's integer Range excludes its upper bound, so with 5 visitors in
						// the section between 1 and 4 of them fall.
						int numUsersFalling = UnityEngine.Random.Range(1, this.AgentSystem.m_agentsInParts[key].Count);
						// The section's visitors are copied into an array and shuffled, so the
						// fallers are the first numUsersFalling entries of a random order.
						Visitor[] copy = new Visitor[this.AgentSystem.m_agentsInParts[key].Count];
						this.AgentSystem.m_agentsInParts[key].CopyTo(copy);

						Randomizer.Randomize(copy);

						Core.Debug["Gameplay"].Log.Write($"Falling - Group fall global data with probability ({currentRandomResult} < {probabilityUserIsFalling}) for ({numUsersFalling} / {this.AgentSystem.m_agentsInParts[key].Count}) visitors on section n°{key} on slope {this.Name}");

						for (int i = 0; i < numUsersFalling; i++)
						{
							Core.Debug["Gameplay"].Log.Write($"Falling - Group fall for {copy[i].Agent.Name} (Already fallen : {copy[i].Health.IsFallen}) on section n°{key} on slope {this.Name}");
							copy[i].GameplayController.TriggerFalling(this);
						}
					}
				}
			}
			this.GameplayData.RemaingTimeBeforeFalling = Game.Data.SlopeData.TimeBeforeFalling.RandomValue();
		}
		else
		{
			this.GameplayData.RemaingTimeBeforeFalling -= Game.GameTimeHours.Elapsed;
		}
		
		// Density is agents per unit length; for example, 30 agents on a length of 600 give 0.05.
		// It stays 0 when Length is 0, which avoids dividing by zero.
		this.GameplayData.Density = 0.0f;
		if (this.GameplayData.Length > 0.0f)
		{
			this.GameplayData.Density = this.AgentSystem.AgentHandles.Count / this.GameplayData.Length;
		}

		float deltaDensityLerpFactor = 7.0f;
		// Eases the displayed ratio toward the current DensityRatio with factor 7 over deltaTime,
		// so the attendance overlay changes smoothly.
		this.m_currentDisplayedDensityRatio = Unit.ExponentialTransition(this.m_currentDisplayedDensityRatio, this.GameplayData.DensityRatio, deltaDensityLerpFactor, deltaTime);

		// During intervention the polish grip won't change anymore
		if (this.GameplayController.InterventionState != ESlopeInterventionState.UnderIntervention)
		{
			// The loss rate is the rating's weight times an occupancy factor looked up with
			// density as a percent, then scaled to 0..1. For example, weight 2 and factor 1.5 give
			// 0.03.
			float polishLosWeight = Game.Data.SlopeData.RatingDecreaseQuality[this.GameplayData.CurrentRating];
			polishLosWeight *= Game.Data.SlopeData.GetDecreaseQualityFromOccupency(this.GameplayData.DensityRatio * 100.0f);
			this.DurabilityAspect.CurrentLosNormalized = polishLosWeight / 100.0f;

			this.GameplayData.ApplySlopeQuality(this.DurabilityAspect.DurabilityPercent);
		}
		
		// Overlay priority: selection and the slope rating layer show the global rating, the
		// attendance layer shows the smoothed density, and anything else hides the overlay.
		if (this.BuildingController.Selectable.IsSelected)
		{
			this.OverlayComponent.ShowGlobalRating();
		}
		else if (Game.LayerService.CurrentLayerType.Contains(typeof(LayerSlopeRating)))
		{
			this.OverlayComponent.ShowGlobalRating();
		}
		else if (Game.LayerService.CurrentLayerType.Contains(typeof(LayerAttendance)))
		{
			this.OverlayComponent.ShowDensity(this.m_currentDisplayedDensityRatio);
		}
		else
		{
			this.OverlayComponent.Hide();
		}
	}

	/// <summary>
	/// Slopes still being created only show the local rating overlay.
	/// </summary>
	private void UpdateUnfinishedSlope(float deltaTime)
	{
		this.OverlayComponent.ShowLocalRating();
	}

	#region Audio

	/// <summary>
	/// Starts the intervention emitter when an intervention is under way and stops it otherwise.
	/// Focus is reapplied between PrepareToPlay and StartInstance, so the Focus parameter is set
	/// before the instance starts.
	/// </summary>
	private void UpdateAudio()
	{
		if (this.GameplayController.InterventionState == ESlopeInterventionState.UnderIntervention)
		{
			if (this.SlopeComponent.InterventionFmodEmitter != null && !this.SlopeComponent.InterventionFmodEmitter.IsPlaying())
			{
				this.SlopeComponent.InterventionFmodEmitter.PrepareToPlay();
				this.SetAudioFocus(this.m_audioFocus);
				this.SlopeComponent.InterventionFmodEmitter.StartInstance();
			}
		}
		else if (this.SlopeComponent.InterventionFmodEmitter != null && this.SlopeComponent.InterventionFmodEmitter.IsPlaying())
		{
			this.SlopeComponent.InterventionFmodEmitter.Stop();
		}
	}

	/// <summary>
	/// Stores the flag and sets the emitter's Focus parameter to 1 or 0. With no emitter, the call
	/// returns early and the stored flag keeps its old value.
	/// </summary>
	public void SetAudioFocus(bool audioFocus)
	{
		Core.Debug["TorneLor"].Log.Write("AudioFocus : " + audioFocus);
		
		if (!this.IsAudioValid()) {
			Core.Debug["TorneLor"].Log.Write("AUDIO NOT VALID");
			return;
		}

		this.m_audioFocus = audioFocus;

		if (this.m_audioFocus)
		{
			this.SlopeComponent.InterventionFmodEmitter.SetParameter("Focus", 1);
		}
		else
		{
			this.SlopeComponent.InterventionFmodEmitter.SetParameter("Focus", 0);
		}
	}

	private bool IsAudioValid()
	{
		if (this.SlopeComponent.InterventionFmodEmitter == null)
		{
			Core.Debug["Audio"].Log.Write("Lift Audio is not Valid :" + this.SlopeComponent.gameObject.name);
			return false;
		}
		return true;
	}

	#endregion
	
	
	#region DEBUG

	/// <summary>
	/// Draws each interior cross-section of the path; the first and last are skipped because the
	/// turn needs a neighbour on both sides.
	/// </summary>
	public void DebugGeometry()
	{
		var mb = Core.Debug["Slope/Geometry"].Renderer;

		for (int i = 0; i < this.GeometryData.Path.Count; i++)
		{
			if (i == 0 || i == this.GeometryData.Path.Count - 1)
				continue;

			Vector2 to = this.GeometryData.Path.Items[i].Center - this.GeometryData.Path.Items[i - 1].Center;
			Vector2 from = this.GeometryData.Path.Items[i + 1].Center - this.GeometryData.Path.Items[i].Center;

			to.Normalize();
			from.Normalize();

			// With both vectors normalised, the cross product is the sine of the turn angle, from
			// -1 to 1, so a 90 degree turn lerps the colour all the way. Positive turns tint the
			// left side red and the right green; negative turns do the opposite.
			float turn = to.CrossDet(from);

			Color leftColor = ColorPalette.MediumBlue;
			if (turn > 0.0f)
				leftColor = Color.Lerp(ColorPalette.MediumBlue, ColorPalette.Red, turn);
			if (turn < 0.0f)
				leftColor = Color.Lerp(ColorPalette.MediumBlue, ColorPalette.DeepGreen, -turn);

			Color rightColor = ColorPalette.MediumBlue;
			if (turn > 0.0f)
				rightColor = Color.Lerp(ColorPalette.MediumBlue, ColorPalette.DeepGreen, turn);
			if (turn < 0.0f)
				rightColor = Color.Lerp(ColorPalette.MediumBlue, ColorPalette.Red, -turn);

			// Elevation is read at the same index as Path, so the two buffers need matching sample
			// counts.
			float height = this.GeometryData.AdjustedElevation.Items[i].Position.y;

			mb.Parameters.LineColor = leftColor;
			mb.Line(this.GeometryData.Path.Items[i].LeftBorder.FromHorizontal(height), this.GeometryData.Path.Items[i].Center.FromHorizontal(height));
			mb.WireSphere(this.GeometryData.Path.Items[i].LeftBorder.FromHorizontal(height), 1.0f);

			mb.Parameters.LineColor = rightColor;
			mb.Line(this.GeometryData.Path.Items[i].RightBorder.FromHorizontal(height), this.GeometryData.Path.Items[i].Center.FromHorizontal(height));
			mb.WireSphere(this.GeometryData.Path.Items[i].RightBorder.FromHorizontal(height), 1.0f);

			// When consecutive cross-sections overlap, larger orange spheres mark the left borders
			// for positive turns and the right borders otherwise.
			if (Math2D.SegmentsIntersects(this.GeometryData.Path.Items[i].LeftBorder, this.GeometryData.Path.Items[i].RightBorder, this.GeometryData.Path.Items[i + 1].LeftBorder, this.GeometryData.Path.Items[i + 1].RightBorder))
			{
				mb.Parameters.LineColor = ColorPalette.Orange;

				if (turn > 0.0f)
				{
					mb.WireSphere(this.GeometryData.Path.Items[i].LeftBorder.FromHorizontal(height), 1.6f);
					mb.WireSphere(this.GeometryData.Path.Items[i + 1].LeftBorder.FromHorizontal(height), 1.6f);
				}
				else
				{
					mb.WireSphere(this.GeometryData.Path.Items[i].RightBorder.FromHorizontal(height), 1.6f);
					mb.WireSphere(this.GeometryData.Path.Items[i + 1].RightBorder.FromHorizontal(height), 1.6f);
				}
			}
		}
	}

	#endregion


	#region Checks

	/// <summary>
	/// True only if some connected path does not start at this node and some connected path does
	/// not end at it, meaning traffic can both arrive and leave. A node whose only connected path
	/// starts at it fails the first test and counts as a dead end.
	/// </summary>
	private bool IsNotDeadEnd(NavigationPathNode pathNode)
	{
		bool isEntryNode = pathNode.ConnectedPaths.Exists(p => pathNode != p.Nodes.First());
		bool isExitNode = pathNode.ConnectedPaths.Exists(p => pathNode != p.Nodes.Last());
		return isEntryNode && isExitNode;
	}

	private bool IsNodeConnectedToZoneService(NavigationNode node)
	{
		// Connected only when the node has an area group and at least one ZoneVisitorNodeService
		// among its services.
		if (node.AreaGroup == null) return false;

		foreach (var service in node.Services)
		{
			if (service is ZoneVisitorNodeService) return true;
		}

		return false;
	}

	#endregion

	public static void RemoveTrees(List<SpatialContainerPolygon> objs)
	{
		// Hides the prop instance behind each polygon that has a PropSystem; polygons without one
		// are skipped.
		foreach (SpatialContainerPolygon polygon in objs)
		{
			if (polygon.PropSystem != null)
                polygon.PropSystem.SetInstanceState(polygon.InstanceId, false);
		}
	}

	/// <summary>
	/// Smoothed copy of DensityRatio, updated in UpdateCompleteSlope and shown by the attendance
	/// overlay.
	/// </summary>
	public float m_currentDisplayedDensityRatio;
	
	/// <summary>
	/// In-place Fisher–Yates shuffle: each position swaps with a random index at or after it.
	/// Arrays of length 0 or 1 are left unchanged.
	/// </summary>
	public class Randomizer
	{
		public static void Randomize<T>(T[] items)
		{
			System.Random rand = new System.Random();
			for (int i = 0; i < items.Length - 1; ++i)
			{
				int randomIndex = rand.Next(i, items.Length);
				T temp = items[i];
				items[i] = items[randomIndex];
				items[randomIndex] = temp;
			}
		}
	}

}
