/*
 * Moves a skier along a slope's control curve at a fixed fraction of its skill speed while weaving
 * sideways between randomly planned offsets. Progress is kept as curve time; each Update advances
 * it, samples the curve point there and places the agent beside it at an offset eased between
 * WaveStartOffset and WaveEndOffset. When progress passes WaveEndTime, PlanNextWavePoint picks a
 * new stretch and target offset starting from the agent's current offset, so the weave stays
 * continuous. Velocity and rotation come from the step actually taken, and TargetReach compares
 * progress with TargetTime.
 */
using UnityEngine;
using DORBEDEX;
using DORBEDEX.Unity;
using LBE.Utils;

public class SkiingLocomotionControlerSimple : IAgentLocomotionControler
{
	public Slope Slope;
	public float TargetTime;

	//Wave
	public float WaveStartTime;
	public float WaveEndTime;

	public float WaveStartOffset;
	public float WaveEndOffset;

	Agent m_agent;
	State m_state;
	PerlinNoise m_perlinNoise;

	public AgentLocomotionState LocomotionState { get { return AgentLocomotionState.Skiing; } }
	public bool Complete { get { return false; } }

	public SkiingLocomotionControlerSimple(Agent agent)
	{
		m_agent = agent;
		m_state = new State();

		m_perlinNoise = new PerlinNoise((int)(Core.Random.Next()));
	}

	public struct State
	{
		public float CurrentSlopeTime;
	}

	public void Start()
	{
		DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint closestPoint = Slope.ControlCurve.GetClosestPoint(m_agent.SimulationPosition2D);
		m_state.CurrentSlopeTime = closestPoint.Time;

		WaveStartTime = -1;
	}


	public static float GetMaxDesiredSpeed(float a_visitorSkillLevel)
	{
		if (a_visitorSkillLevel < SkiingLevel.Easy.Value)
			return 6;
		if (a_visitorSkillLevel < SkiingLevel.Medium.Value)
			return 9;
		if (a_visitorSkillLevel < SkiingLevel.Hard.Value)
			return 13;
		if (a_visitorSkillLevel < SkiingLevel.VeryHard.Value)
			return 16;
		return 20;
	}

	public void Update()
	{
		// A paused tick is skipped so the velocity below never divides by zero elapsed time.
		if (Game.SimulationTimeSeconds.Elapsed == 0)
			return;



		float maxDesiredSpeed = GetMaxDesiredSpeed(m_agent.Visitor.Profile.Skill.Value);

		// Progress runs at 75% of the max desired speed, e.g. a max of 13 gives 9.75 units per
		// second; over 0.1 s that is 0.975 units, adding 0.00195 to curve time on a 500-unit
		// curve.
		float speedRatio = 0.75f;

		// Calculate the bonus speed as 75% of the maxSpeed
		float bonusSpeed = speedRatio * maxDesiredSpeed;

		// Calculate the progression based on the bonus speed and elapsed time
		float progressionIncrement = (bonusSpeed * Game.SimulationTimeSeconds.Elapsed);

		// Update the current slope time
		m_state.CurrentSlopeTime += progressionIncrement / Slope.ControlCurve.Length;

		// Get the point at that progression time
		DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint closestPoint = Slope.ControlCurve.GetPointAtTime(m_state.CurrentSlopeTime);


		// Get the width from the slope data
		int lastWaypointIndex = Slope.ControlCurve.GetLastIndexBefore(m_state.CurrentSlopeTime);

		float width = Vector2.Distance(Slope.GeometryData.Path.Items[lastWaypointIndex].LeftBorder, Slope.GeometryData.Path.Items[lastWaypointIndex].RightBorder);

		// Signed distance of the agent from the new curve point, so a newly planned wave starts
		// from where the agent actually is.
		float currentOffset = Vector2.Distance(m_agent.SimulationPosition2D, closestPoint.Position) * VectorHelper.Side(closestPoint.Position, closestPoint.Direction, m_agent.SimulationPosition2D);

		if (m_state.CurrentSlopeTime >= WaveEndTime)
		{
			PlanNextWavePoint(width, currentOffset);
		}

		// Interpolate width offset
		float t = Unit.MapFromClamped(WaveStartTime, WaveEndTime, m_state.CurrentSlopeTime);

		float widthOffsetMix = 1 - Unit.Cos(t * 0.5f);
		float widthOffset = Unit.Lerp(WaveStartOffset, WaveEndOffset, widthOffsetMix);

		// Calculate the new position by adding the width offset to the final position
		DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint endPoint = Slope.ControlCurve.GetPointAtTime(WaveEndTime);

		// finalPosition only places the debug marker at the wave's end, drawn every tick for every
		// skier.
		Vector2 finalPosition = endPoint.Position + endPoint.Direction.OrthogonalRight() * WaveEndOffset;

		((IDebugContext)Core.Debug).Renderer.Parameters.SurfaceColor = ColorPalette.Coral;
		((IDebugContext)Core.Debug).Renderer.Cylinder(World.Terrain.Project(finalPosition), 0.5f, 0.3f);

		Vector2 currentPosition = m_agent.SimulationPosition2D;
		Vector2 nextPosition = closestPoint.Position + closestPoint.Direction.OrthogonalRight() * widthOffset;

		// Velocity is the real step divided by elapsed time, so falling friction and save data see
		// the speed actually moved.
		m_agent.LocomotionSystem.Velocity = (nextPosition - currentPosition) / Game.SimulationTimeSeconds.Elapsed;

		m_agent.SetPositionOnTerrain(nextPosition);
		TerrainDataGeometryPoint terrainGeometry = World.Terrain.GetGeometryAt(nextPosition);
		Vector3 skierForward = m_agent.LocomotionSystem.Velocity.FromHorizontal();
		Vector3 skierRight = Vector3.Cross(Vector3.Cross(terrainGeometry.Normal, skierForward), terrainGeometry.Normal);
		// Same terrain-plane projection as in SkiingLocomotionControler, using the step just
		// taken.
		m_agent.SetRotation(Quaternion.LookRotation(skierRight, terrainGeometry.Normal));

		m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Side, 0);
		m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Speed, 0.5f);
		m_agent.AnimationSystem.SetState(m_agent.AnimationSystem.States.Skiing);
	}

	public void End()
	{
		Slope = null;
	}

	void PlanNextWavePoint(float width, float currentOffset)
	{
		// Plan the next wave points
		float nextProgression = DORBEDEX.RandomHelper.NextFloat(Core.Random, 2, 3) * GetMaxDesiredSpeed(m_agent.Visitor.Profile.Skill.Value);
		// The next stretch spans 2 to 3 times the max desired speed in distance, e.g. 2.5 × 9 =
		// 22.5 units; the target offset takes a random side and up to half of width minus 1, e.g.
		// up to 5 for width 11.
		float nextOffset = DORBEDEX.RandomHelper.NextSign(Core.Random) * (DORBEDEX.RandomHelper.NextFloat(Core.Random) * (width - 1) * 0.5f);
		const float spaceFromCurveStartEnd = 2;

		// Two distance units converted to curve time, trimmed from both ends of the stretch.
		float fromCurveOffset = spaceFromCurveStartEnd / Slope.ControlCurve.Length;

		WaveStartTime = m_state.CurrentSlopeTime + fromCurveOffset;
		WaveEndTime = m_state.CurrentSlopeTime + nextProgression / Slope.ControlCurve.Length - fromCurveOffset;

		WaveStartOffset = currentOffset;
		WaveEndOffset = nextOffset;

		float maxOffsetChangePerction = 0.5f;

		// A rise in offset larger than half the stretch is halved, e.g. stretch 20, start 0, end
		// 12: 12 exceeds 10, so the end becomes 6.
		if (WaveEndOffset - WaveStartOffset > nextProgression * maxOffsetChangePerction)
		{
			//clamp to a curvature
			WaveEndOffset = WaveStartOffset + (WaveEndOffset - WaveStartOffset) * 0.5f;
		}
	}

	public bool TargetReach
	{
		get
		{
			return m_state.CurrentSlopeTime >= TargetTime;
		}
	}
}
