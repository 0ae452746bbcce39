/*
 * Steers a skier down a slope with a speed and heading model built around the slope's control
 * curve. Each Update measures the agent against the closest curve point and the terrain normal,
 * derives a new speed from a slope-dependent gain and quadratic drag, blends a Perlin-noise weave
 * with a border-driven curve term, then writes velocity, position, rotation and animation
 * parameters back to the agent. Progress is kept as curve time in m_state, and TargetReach
 * compares it with TargetTime. Slope must be set before Start, and End clears it.
 */
using UnityEngine;
using DORBEDEX;
using DORBEDEX.Unity;
using LBE.Utils;

public class SkiingLocomotionControler : IAgentLocomotionControler
{
	public Slope Slope;
	public float TargetTime;
	public float Speed;
	public float Side;

	Agent m_agent;
	State m_state;

	PerlinNoise m_perlinNoise;

	public AgentLocomotionState LocomotionState { get { return AgentLocomotionState.Skiing; } }
	public bool Complete { get { return false; } }

	public SkiingLocomotionControler(Agent agent)
	{
		m_agent = agent;
		m_state = new State();

		// Each instance seeds its own noise from Core.Random, so agents weave differently.
		m_perlinNoise = new PerlinNoise((int)(Core.Random.Next()));
	}

	public struct State
	{
		public float CurrentSlopeTime;
		public float Offset;
		public float RandomOffset;
	}

	public void Start()
	{
		DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint closestPoint = Slope.ControlCurve.GetClosestPoint(m_agent.SimulationPosition2D);
		float offset = Vector2.Distance(closestPoint.Position, m_agent.SimulationPosition2D);
		m_state.CurrentSlopeTime = closestPoint.Time;
		m_state.Offset = offset;

		// A random shift of 0 to 100 into the noise, so skiers on the same stretch of slope do not
		// weave in step.
		m_state.RandomOffset = DORBEDEX.RandomHelper.NextFloat(Core.Random, 0, 100);
	}

	/// <summary>
	/// Thresholds are tested in order, e.g. a skill between Medium and Hard gives 13, and at or
	/// above VeryHard gives MaxSpeed, 20.
	/// </summary>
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
		return MaxSpeed;
	}

	public static float MaxSpeed { get { return 20; } }

	public void Update()
	{
		const float airResistanceCoefficient = 50000;
		const float maxGravityFactor = 3f;

		// 3 / (50000 × 50000) = 1.2e-9, the factor applied to speed squared times elapsed time as
		// drag below.
		const float maxInclineFactor = maxGravityFactor / (airResistanceCoefficient * airResistanceCoefficient);
		float maxSpeed = GetMaxDesiredSpeed(m_agent.Visitor.Profile.Skill.Value);

		int closestPointIndex = Slope.ControlCurve.GetClosestIndex(m_agent.SimulationPosition2D);
		var closestPoint2 = Slope.ControlCurve.GetClosestPoint(m_agent.SimulationPosition2D);
		Vector2 velocity = m_agent.LocomotionSystem.Velocity;
		float speed = velocity.magnitude;
		Vector2 velocityDirection = velocity.normalized;
		// With zero velocity the curve direction stands in for the heading, so the angles below
		// stay defined.
		if (velocityDirection == Vector2.zero)
			velocityDirection = closestPoint2.Direction;

		TerrainDataGeometryPoint slopeRegionPoint = World.Terrain.GetGeometryAt(m_agent.SimulationPosition2D);
		// The horizontal part of the terrain normal points downhill; on flat ground it is zero and
		// the curve direction is used instead.
		Vector2 slopeDirection = slopeRegionPoint.Normal.ToHorizontal();
		if (slopeDirection == Vector2.zero)
			slopeDirection = closestPoint2.Direction;
		slopeDirection.Normalize();
		float angleSkier = Vector2.SignedAngle(slopeDirection, velocityDirection) * Mathf.Deg2Rad;

		float side = VectorHelper.Side(Vector2.zero, closestPoint2.Direction, velocityDirection);
		float distFromClosestPoint = Vector2.Distance(closestPoint2.Position, m_agent.SimulationPosition2D);
		float side2 = VectorHelper.Side(closestPoint2.Position, closestPoint2.Direction, m_agent.SimulationPosition2D);
		// side2 tells which side of the curve the agent stands on, giving signedDist a sign for
		// the two sides.
		float signedDist = side2 * distFromClosestPoint;

		float maxTurnSpeed = Unit.MapClamped(0, 25, 0.1f, 1, Slope.GameplayData.PointsNew[closestPointIndex].LocalSlopeAngle); //angular velocity index
		float maxRotationSpeed = maxGravityFactor * maxTurnSpeed * Unit.MapFrom(Mathf.PI * 0.5f, 0, Mathf.Abs(angleSkier));
		// Calculate reduction in rotation speed based on speed
		float lowSpeedThreshold = 0.2f * maxSpeed;
		float rotationSpeedFactor = Unit.MapClamped(lowSpeedThreshold, maxSpeed, 0, 1, speed);
		float rotationReductionFactor = 0.75f;
		float reducedRotationSpeed = maxRotationSpeed * (1 - rotationReductionFactor * rotationSpeedFactor);

		float curveAngle = Vector2.SignedAngle(closestPoint2.Direction, velocityDirection) * Mathf.Deg2Rad;
		// Speed gains the rotation term and loses the quadratic drag term, both scaled by elapsed
		// time.
		float newSpeed = speed + reducedRotationSpeed * Game.SimulationTimeSeconds.Elapsed - maxInclineFactor * speed * speed * Game.SimulationTimeSeconds.Elapsed;

		float widthDistance = Vector2.Distance(Slope.GeometryData.Path.Items[closestPointIndex].LeftBorder, Slope.GeometryData.Path.Items[closestPointIndex].RightBorder);
		float slopeDistance = Slope.ControlCurve.Length * m_state.CurrentSlopeTime;
		// The noise is sampled by distance travelled along the curve, so the weave is tied to
		// position on the slope rather than to time.
		float mt1 = m_perlinNoise.PertubedWaveSmooth(45, slopeDistance + m_state.RandomOffset);
		float mt2 = Unit.MapFromClamped(lowSpeedThreshold, maxSpeed, speed);

		//Curvation logic
		const float curveStrength = 3.5f;

		float bordOffset = 4;

		float dirdot = 1;
		// Within bordOffset of a border, e.g. farther than 6 from the curve on a 20-wide slope,
		// dirdot becomes -side*side2: -1 when heading and position lie on the same side of the
		// curve, +1 otherwise.
		if ((Mathf.Abs(distFromClosestPoint) > (widthDistance * 0.5f - bordOffset)))
		{
			dirdot = -side * side2;
		}


		float kurveValue = curveStrength * dirdot * Mathf.Sign(angleSkier);

		float curveDirectionT = 0.5f;

		float ourToEarlyDirThreshold = widthDistance * 0.5f;

		const float constMaxAgentAngle = 0.5183628f; //between 0 and 90 degrees

		float tmpLerpfactorEarly = Unit.MapFrom(constMaxAgentAngle * 0.5f, constMaxAgentAngle, curveAngle);
		float tmpLerpfactorLate = Unit.MapFrom(ourToEarlyDirThreshold * 0.5f, ourToEarlyDirThreshold * 0.9f, -signedDist);


		// Each combined factor takes the larger of an angle trigger and a distance trigger, so
		// either turning too far or drifting too far off the curve starts the turn back.
		float tmpLerpfactorCombined = Mathf.Max(tmpLerpfactorEarly, tmpLerpfactorLate); //*** Main state where we turn to the early direction
		float directionEarly = Unit.MapFrom(curveDirectionT, -curveDirectionT * 0.8f, tmpLerpfactorCombined);

		float tmpLerpfactorEarly2 = Unit.MapFrom(constMaxAgentAngle * 0.5f, constMaxAgentAngle, -curveAngle);
		float tmpLerpfactorLate2 = Unit.MapFrom(ourToEarlyDirThreshold * 0.5f, ourToEarlyDirThreshold * 0.9f, signedDist);

		float tmpLerpfactorCombined2 = Mathf.Max(tmpLerpfactorEarly2, tmpLerpfactorLate2); //*** Main state where we turn to the late direction
		float directionLate = Unit.MapFrom(-curveDirectionT, curveDirectionT * 0.8f, tmpLerpfactorCombined2);

		float dirChangeCoeff = Unit.Lerp(directionLate, directionEarly, mt1);

		// Debug markers for the selected agent only: its position and the noise waypoint across
		// the slope width.
		if (m_agent.Selectable == Interface.SelectionService.Selection)
		{
			void DisplayDebugCircle(Vector3 circlePos, Color col, float radius = 0.2f, float height = 0.2f)
			{
				((IDebugContext)Core.Debug).Renderer.Parameters.LineColor = col;
				((IDebugContext)Core.Debug).Renderer.Parameters.SurfaceColor = col;
				((IDebugContext)Core.Debug).Renderer.Cylinder(circlePos, radius, height);
			}

			Vector2 wayPoint = closestPoint2.Position + VectorHelper.OrthogonalRight(closestPoint2.Direction) * Unit.MapTo(-widthDistance * 0.5f, widthDistance * 0.5f, mt1);
			Color curveColor = Color.Lerp(ColorPalette.MediumBlue, ColorPalette.Red, mt2);

			DisplayDebugCircle(m_agent.SimulationPosition3D, curveColor);
			DisplayDebugCircle(World.Terrain.Project(wayPoint), ColorPalette.DeepGreen);
		}

		// mt2 rises with speed, so at low speed the noise weave dominates and at high speed the
		// border-driven kurveValue takes over.
		float curveDirectionBonus = Unit.Lerp(dirChangeCoeff, kurveValue, mt2);
		float targetSteeringAngle = curveAngle + curveDirectionBonus * Game.SimulationTimeSeconds.Elapsed;

		const float signFactor = 1.4137167f;
		// Keeps the heading within ±1.4137167 radians (about 81 degrees) of the curve direction,
		// so the skier never faces back along the curve.
		targetSteeringAngle = Mathf.Clamp(targetSteeringAngle, -signFactor, signFactor);

		float turbulenceFactor = 3;

		float turbulenceCoefficient = turbulenceFactor * maxInclineFactor;
		// Hard steering at speed adds extra drag in proportion to the bonus.
		float turbulence = rotationSpeedFactor * turbulenceCoefficient * Unit.MapFromClamped(0, curveStrength, curveDirectionBonus);

		newSpeed = newSpeed - turbulence * newSpeed * newSpeed * Game.SimulationTimeSeconds.Elapsed;

		// The heading is rebuilt from the curve direction because targetSteeringAngle is measured
		// from it.
		velocityDirection = VectorHelper.Rotate(closestPoint2.Direction, targetSteeringAngle).normalized;
		Vector2 skierVelocity = velocityDirection * newSpeed;
		m_agent.LocomotionSystem.Velocity = skierVelocity;

		Vector2 newPosition = m_agent.SimulationPosition2D + skierVelocity * Game.SimulationTimeSeconds.Elapsed;

		m_agent.SetPositionOnTerrain(newPosition);

		DORBEDEX.Unity.Geometry.Curves.CurveSamplePoint newClosestPoint = Slope.ControlCurve.GetClosestPoint(newPosition);
		m_state.CurrentSlopeTime = newClosestPoint.Time;

		//compute alignement status for animatioon
		Vector3 skierForward = skierVelocity.FromHorizontal();
		// (N × F) × N is the forward vector projected onto the terrain plane, so LookRotation
		// lines the body up with the slope while the normal stays up.
		Vector3 skierRight = Vector3.Cross(Vector3.Cross(slopeRegionPoint.Normal, skierForward), slopeRegionPoint.Normal);
		m_agent.SetRotation(Quaternion.LookRotation(skierRight, slopeRegionPoint.Normal));

		m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Side, 0);
		m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Speed, 1 - mt2);
		m_agent.AnimationSystem.SetState(m_agent.AnimationSystem.States.Skiing);

		m_state.CurrentSlopeTime = newClosestPoint.Time;
	}

	public void End()
	{
		// Clearing Slope makes the next Ski call see a different slope and restart this
		// controller.
		Slope = null;
	}

	public bool TargetReach
	{
		get
		{
			return m_state.CurrentSlopeTime >= TargetTime;
		}
	}
}
