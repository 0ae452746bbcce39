/*
 * Turns a slope path geometry into a slope's runtime data in two modes, both writing into the
 * Slope given at construction. The preview fills the path, elevation, gameplay ratings, mesh,
 * overlay and polygon, pushes a temporary terrain modifier and prices construction. The final pass
 * also sets up agents and navigation, constrains and smooths the elevation, and registers a
 * permanent terrain modifier and a collision polygon. A mesh collider for selection is created
 * lazily once, and the static BuildGameplay rates each control-curve sample from the terrain under
 * it.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Unity.Geometry.Polygon;
using System.Linq;
using UnityEngine;

public class SlopeCreationController
{
  public SlopePathGeometry Geometry;
  private Slope m_slope;
  private SlopePathMeshBuilder m_pathMeshBuilder;
  private GameObjectBuilder m_selectionBox;
  private MeshCollider m_selectionCollider;

  public SlopeCreationController(Slope slope)
  {
    m_slope = slope;
    m_pathMeshBuilder = new SlopePathMeshBuilder();
  }

  public void Cancel()
  {
  }

  /// <summary>
  /// Preview pass, rebuilt from scratch on each call; unlike Create it accepts single-point
  /// geometry and builds a small polygon around the lone point.
  /// </summary>
  public void SetTemporaryGeometry(SlopePathGeometry slopePathGeometry)
  {
    Geometry = slopePathGeometry;
    m_slope.ControlCurve = new SampledCurve(slopePathGeometry.CenterCurvePoints);
    SlopePathUtils.BuildPath(m_slope.GeometryData.Path, slopePathGeometry, m_slope.ControlCurve, 0.0f);
    PathUtils.BuildRawElevation(m_slope.GeometryData.RawElevation, m_slope.GeometryData.Path, World.UnmodifiedTerrain);
    PathUtils.BuildElevationAndDirectionFromRaw(m_slope.GeometryData.AdjustedElevation, m_slope.GeometryData.RawElevation);
    SlopeCreationController.BuildGameplay(m_slope.ControlCurve, m_slope.GameplayData);
    this.CreateSelectionBox();
    m_selectionCollider.sharedMesh = m_slope.GeometryData.PathMesh;
    m_pathMeshBuilder.Build(m_slope.ControlCurve, m_slope.GeometryData, m_slope.GameplayData);
    m_slope.GeometryData.PathMesh = m_pathMeshBuilder.Mesh;
    m_slope.OverlayComponent.SetMesh(m_slope.GeometryData.PathMesh);
    m_slope.OverlayComponent.UpdateData();
    m_slope.OverlayComponent.ShowLocalRating();
    if (slopePathGeometry.IsSinglePoint)
    {
      // Width is the mean of the two side widths; the lone point becomes a strip 3 units long
      // along its direction, or a 16-sided circle when the start has no direction.
      float width = (slopePathGeometry.LeftWidth[0] + slopePathGeometry.RightWidth[0]) * 0.5f;
      if (slopePathGeometry.Start.HasDirection)
      {
        m_slope.GeometryData.Polygon = PolygonHelper.FromLine(slopePathGeometry.CenterCurvePoints[0].Position, slopePathGeometry.CenterCurvePoints[0].Position + slopePathGeometry.CenterCurvePoints[0].Direction * 3f, width);
      }
      else
      {
        m_slope.GeometryData.Polygon = PolygonHelper.FromCircle(slopePathGeometry.CenterCurvePoints[0].Position, width, 16);
      }
    }
    else
      m_slope.GeometryData.Polygon = PathUtils.BuildPolygon(m_slope.GeometryData.Path);
    this.BuildTerrainPath(false);
    float cost = 0.0f;
    // Cost spreads the curve length evenly over the gameplay points and weights each share by its
    // rating's multiplier over 100; e.g. length 200 over 4 points gives 50 each, so a multiplier
    // of 2 adds 1.
    float segmentLength = m_slope.ControlCurve.Length / m_slope.GameplayData.PointsNew.Count;
    for (int index = 0; index < m_slope.GameplayData.PointsNew.Count; ++index)
    {
      SlopeRating localDefaultRating = m_slope.GameplayData.PointsNew[index].LocalDefaultRating;
      cost += Game.Data.SlopeData.ConstructionMultiplierByRating[localDefaultRating] * segmentLength / 100f;
    }
    m_slope.BuildingController.BuildingRuntimeParameters.Construction.ConstructionCost = cost;
    m_slope.BuildingController.BuildingRuntimeParameters.Construction.ConstructionLimits = m_slope.GeometryData.Polygon;
  }

  /// <summary>
  /// Final pass; empty or single-point geometry is only logged and leaves the slope untouched.
  /// </summary>
  public void Create(SlopePathGeometry slopePathGeometry)
  {
    if (slopePathGeometry.IsEmpty || slopePathGeometry.IsSinglePoint)
    {
      Core.Debug["Slope"].Log.Write("Can't create slope, geometry is invalid or incomplete");
      return;
    }
    Geometry = slopePathGeometry;
    m_slope.AgentSystem = new SlopeAgentSystem(m_slope);
    m_slope.NavigationController.SetupNavigation(slopePathGeometry);
    m_slope.ControlCurve = new SampledCurve(slopePathGeometry.CenterCurvePoints);
    SlopePathUtils.BuildPath(m_slope.GeometryData.Path, slopePathGeometry, m_slope.ControlCurve, 0.0f);
    PathUtils.BuildRawElevation(m_slope.GeometryData.RawElevation, m_slope.GeometryData.Path, World.UnmodifiedTerrain);
    PathUtils.BuildElevationAndDirectionFromRaw(m_slope.GeometryData.AdjustedElevation, m_slope.GeometryData.RawElevation);
    m_slope.GeometryData.Polygon = PathUtils.BuildPolygon(m_slope.GeometryData.Path);
    // The mesh is built here before gameplay data is recomputed, then built again after
    // BuildGameplay refreshes the data it takes.
    m_pathMeshBuilder.Build(m_slope.ControlCurve, m_slope.GeometryData, m_slope.GameplayData);
    m_slope.GeometryData.PathMesh = m_pathMeshBuilder.Mesh;
    // Constraints are folded into the adjusted elevation before smoothing, so smoothing works on
    // the constrained profile.
    SlopePathUtils.CreateConstraints(m_slope.GeometryData.Constraints, m_slope);
    PathUtils.AddConstraintToElevation(m_slope.ControlCurve, m_slope.GeometryData.AdjustedElevation, m_slope.GeometryData.ConstraintStrength, m_slope.GeometryData.Constraints);
    PathUtils.SmoothAdjustedElevation(m_slope.ControlCurve, m_slope.GeometryData.AdjustedElevation, m_slope.GeometryData.ConstraintStrength, 50f);
    this.BuildTerrainPath(true);
    Game.NavigationGeometryService.MarkBordersDirty();
    SlopeCreationController.BuildGameplay(m_slope.ControlCurve, m_slope.GameplayData);
    // The previous registration is removed first, so repeated Create calls leave only the latest
    // polygon registered for this slope.
    if (m_slope.CollisionsPolygon != null)
      World.SpatialContainer.Unregister(m_slope.CollisionsPolygon);
    m_slope.CollisionsPolygon = World.SpatialContainer.Register(m_slope.GeometryData.Polygon, (int) Game.Data.Layers.Navigation, (object) this);
    m_pathMeshBuilder.Build(m_slope.ControlCurve, m_slope.GeometryData, m_slope.GameplayData);
    m_slope.OverlayComponent.SetMesh(m_slope.GeometryData.PathMesh);
    m_slope.OverlayComponent.UpdateData();
    m_slope.OverlayComponent.ShowLocalRating();
    this.CreateSelectionBox();
    m_selectionCollider.sharedMesh = m_slope.GeometryData.PathMesh;
  }

  /// <summary>
  /// Creates the selection collider object once, passing the slope's game object, and returns the
  /// same builder on later calls; callers then point its collider at the path mesh.
  /// </summary>
  private GameObjectBuilder CreateSelectionBox()
  {
    if (m_selectionBox == null)
    {
      int layer = (int) Mathf.Log((uint) Game.Data.Layers.Selection.value, 2f);
      m_selectionBox = new GameObjectBuilder("SelectionCollider", m_slope.SlopeComponent.gameObject);
      m_selectionBox.GameObject.layer = layer;
      m_selectionBox.GameObject.transform.position = Vector3.up * 0.1f;
      m_selectionCollider = m_selectionBox.AddComponent<MeshCollider>();
      m_slope.SelectionColliderObject = m_selectionBox.GameObject;
      m_slope.SelectionColliderObject.layer = LayerMask.NameToLayer("Selection_Building");
    }
    return m_selectionBox;
  }

  public static void BuildGameplay(SampledCurve controlCurve, SlopeGameplayData gameplayData)
  {
    gameplayData.PointsNew.Clear();
    float aggregated = 0.0f;
    for (int index = 0; index < controlCurve.Samples.Length; ++index)
    {
      TerrainDataGeometryPoint geometryAt = World.Terrain.GetGeometryAt(controlCurve.Samples[index].Position);
      float slopeAngle = geometryAt.SlopeAngle;
      // A terrain normal's horizontal part points the way the ground falls, so its dot with the
      // curve direction gives a signed angle: positive heading downhill, negative uphill, zero on
      // flat ground.
      Vector2 horizontalNormal = geometryAt.Normal.ToHorizontal();
      float localAngle = 0.0f;
      if (horizontalNormal != Vector2.zero)
      {
        horizontalNormal.Normalize();
        float dot = Vector2.Dot(horizontalNormal, controlCurve.Samples[index].Direction);
        localAngle = slopeAngle * dot;
      }
      // The aggregated angle carries from sample to sample, blended with each local angle by a
      // factor derived from DifficultyAveraging.
      float averaging = Unit.MapTo(0.25f, 1f, 1f - Game.Data.SlopeData.DifficultyAveraging);
      aggregated = Unit.Lerp(aggregated, localAngle, averaging);
      SlopeGameplayDataPoint point = new SlopeGameplayDataPoint();
      // Only samples whose own local angle is positive are rated from the aggregate; others keep
      // the default rating, while LocalSlopeAngle still stores the aggregate.
      point.LocalDefaultRating = localAngle > 0.0f ? Game.Data.SlopeData.SlopeRatingFromAngle(aggregated) : default(SlopeRating);
      point.LocalDefaultDifficulty = SlopeRatingHelper.DifficultyFromRating(point.LocalDefaultRating);
      point.LocalSlopeAngle = aggregated;
      point.LocalQuality = 100f;
      gameplayData.PointsNew.Add(point);
    }
    gameplayData.DefaultRating = gameplayData.ComputeDefaulRating();
    gameplayData.CurrentRating = gameplayData.ComputeCurrentRating();
    gameplayData.SelectedRating = gameplayData.DefaultRating;
    gameplayData.Length = controlCurve.Length;
  }

  /// <summary>
  /// Each adjusted elevation point supplies a position, and the path item at the same index
  /// supplies a width from centre to left border, so Path needs at least as many items.
  /// </summary>
  private void BuildTerrainPath(bool permanent)
  {
    TerrainModificationPath terrainModificationPath = new TerrainModificationPath();
    terrainModificationPath.FadeDistance = 12f;
    terrainModificationPath.Positions = new IterationBuffer<Vector3>();
    terrainModificationPath.Width = new IterationBuffer<float>();
    for (int index = 0; index < m_slope.GeometryData.AdjustedElevation.Count; ++index)
    {
      terrainModificationPath.Bounds = m_slope.GeometryData.Polygon.Bounds;
      terrainModificationPath.Positions.Append();
      terrainModificationPath.Positions.Items[index] = m_slope.GeometryData.AdjustedElevation.Items[index].Position;
      terrainModificationPath.Width.Append();
      terrainModificationPath.Width.Items[index] = Vector2.Distance(m_slope.GeometryData.Path.Items[index].Center, m_slope.GeometryData.Path.Items[index].LeftBorder);
    }
    // A preview pushes a temporary modifier; a permanent build swaps out the slope's previous
    // permanent modifier so only one stays registered.
    if (!permanent)
    {
      World.TerrainSystem.PushTemporaryModifier(terrainModificationPath);
    }
    else
    {
      if (m_slope.TerrainPath != null)
        World.TerrainSystem.UnregisterPermanentModifier(m_slope.TerrainPath);
      m_slope.TerrainPath = terrainModificationPath;
      World.TerrainSystem.RegisterPermanentModifier(m_slope.TerrainPath);
    }
  }
}
