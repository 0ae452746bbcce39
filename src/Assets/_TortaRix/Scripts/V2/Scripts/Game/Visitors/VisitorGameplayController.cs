/*
 * Drives one visitor's need values every tick and tracks which slope, lift or service building the
 * visitor is currently using. The constructor subscribes one compute method per need the visitor
 * has into a multicast delegate, and Update invokes that delegate. Each compute method reads the
 * current slope, lift or service and some game-hour timestamps, gets a rate from
 * Game.Data.VisitorsData, scales it by elapsed game hours and passes it through ModifyNeed, which
 * blocks gains while the visitor is fallen. The Notify and Trigger event methods set and clear the
 * current buildings, refresh timestamps and run distance, open and close history entries, and roll
 * falls. TriggerFalling hands the fall to the health controller and places a security influence
 * source, which TriggerGetUp removes.
 */
using System;
using System.Linq;
using UnityEngine;

public class VisitorGameplayController
{
	private Visitor m_visitor;
	/// <summary>
	/// Null when the visitor is not on a slope; the energy and heat methods test slope, then lift,
	/// then service, so the first non-null one wins.
	/// </summary>
	private Slope m_currentSlope;
	/// <summary>
	/// Position along the slope's control curve: 0 on entering a slope, the section end time while
	/// skiing, and 1 once the section is complete.
	/// </summary>
	private float m_currentSlopeTime;
	private Lift m_currentLift;
	private VisitorNeedBuildingScript m_currentService;
	public float m_afraidTime = 1.0f;
	public float m_boredTime = 4.0f;
	public float m_boredThreshold = 0.1f;
	public float m_loveItTime = 6.0f;
	public float m_loveItThreshold = 0.8f;
	/// <summary>
	/// Built only in the constructor, with one handler per need the visitor has at that time.
	/// </summary>
	private Action NeedUpdate;

	/// <summary>
	/// Game-hour timestamp refreshed on every energy tick spent on a slope, lift or service;
	/// elsewhere, the gap since this value drives energy loss.
	/// </summary>
	public float m_lastTimeNeedEnergyGain;
	public float m_lastTimeUnsecure;
	/// <summary>
	/// Distance skied since the last reset; zeroed when the visitor is fallen during an endurance
	/// tick and when it joins a lift waiting line.
	/// </summary>
	public float m_currentDistanceInRun;
	public float m_lastTimeInRun;
	/// <summary>
	/// Length of the current streak of slopes entered for the first time; a repeated slope resets
	/// it to 0.
	/// </summary>
	public int m_differentSlopeCount;
	public float m_lastTimeEating;
	public float m_lastTimeGainHeat;
	public float m_currentSlopeSectionDifficultyDelta;

	// Mood influence counter
	public float m_afraidCounter;
	public float m_boredCounter;
	public float m_loveItCounter;
	/// <summary>
	/// One security influence source at the fall point, created on the first fall, moved on later
	/// falls and removed on get-up.
	/// </summary>
	private InfluenceSource m_fallingSecuritySource;

	/// <summary>
	/// Needs are checked only here, so needs not subscribed now are not recomputed by Update;
	/// Exploration is changed on slope entry instead.
	/// </summary>
	public VisitorGameplayController(Visitor a_visitor)
	{
		m_visitor = a_visitor;
		m_currentSlope = null;
		m_currentLift = null;
		m_currentService = null;

		if (m_visitor.NeedController.HasNeed(EVisitorNeed.Energy))
			NeedUpdate += ComputeNeedEnergy;
		if (m_visitor.NeedController.HasNeed(EVisitorNeed.Security))
			NeedUpdate += ComputeNeedSecurity;
		if (m_visitor.NeedController.HasNeed(EVisitorNeed.Endurance))
			NeedUpdate += ComputeNeedEndurance;
		if (m_visitor.NeedController.HasNeed(EVisitorNeed.Food))
			NeedUpdate += ComputeNeedFood;
		if (m_visitor.NeedController.HasNeed(EVisitorNeed.Heat))
			NeedUpdate += ComputeNeedHeat;
		if (m_visitor.NeedController.HasNeed(EVisitorNeed.Attractivness))
			NeedUpdate += ComputeNeedAttractivness;
		if (m_visitor.NeedController.HasNeed(EVisitorNeed.Challenge))
			NeedUpdate += ComputeChallenge;
		if (m_visitor.NeedController.HasNeed(EVisitorNeed.Frequentation))
			NeedUpdate += ComputeFrequentation;
	}

	public void Update(float deltaTime)
	{
		// When the visitor has none of these needs, the delegate stays null and the update does
		// nothing.
		NeedUpdate?.Invoke();
	}

	#region Skill computation

	/// <summary>
	/// A time-taken value of zero counts as a new slope: three new slopes in a row pass 1, 2, then
	/// 3 to the different-slope curve. A repeated slope resets the streak and uses its time-taken
	/// value. The result is applied once per entry and is not scaled by elapsed time.
	/// </summary>
	internal void TriggerNeedExplorationComputation(Slope a_slope)
	{
		var timeTaken = m_visitor.History.GetTimeTaken(a_slope);
		if (timeTaken == 0)
		{
			m_differentSlopeCount++;
			ModifyNeed(
				EVisitorNeed.Exploration,
				Game.Data.VisitorsData.GetExplorationDifferentSlopeData(m_differentSlopeCount)
				);
		}
		else
		{
			m_differentSlopeCount = 0;
			ModifyNeed(
				EVisitorNeed.Exploration,
				Game.Data.VisitorsData.GetExplorationSimilarSlopeData(timeTaken)
				);
		}
	}
	#endregion

	#region Needs computation

	/// <summary>
	/// Uses the rating of the control point that GetLastIndexBefore returns for the current slope
	/// time. The skill delta is positive when the section is harder than the visitor: difficulty 6
	/// against skill 4 gives 2. That delta's challenge value is multiplied by the angle factor and
	/// by elapsed game hours.
	/// </summary>
	internal void ComputeChallenge()
	{
		if (m_currentSlope != null)
		{
			var index = m_currentSlope.ControlCurve.GetLastIndexBefore(m_currentSlopeTime);
			var rating = m_currentSlope.GameplayData.PointsNew[index].LocalCurrentRating;
			var skill = SlopeRatingHelper.DifficultyFromRating(rating);
			var skillDelta = skill.Value - m_visitor.Profile.Skill.Value;

			ModifyNeed(
				EVisitorNeed.Challenge,
				Game.Data.VisitorsData.GetChallengeData(skillDelta) * RateSlopeAngle(rating) * Game.GameTimeHours.Elapsed);
		}
	}

	/// <summary>
	/// Any rating not listed, including flat, gets the flat factor.
	/// </summary>
	public float RateSlopeAngle(SlopeRating rating)
	{
		switch (rating)
		{
		case SlopeRating.VeryHard:
			return Game.Data.VisitorsData.NeedChallengeFactorSlopeAngleVeryHardAndAbove;
		case SlopeRating.Hard:
			return Game.Data.VisitorsData.NeedChallengeFactorSlopeAngleHard;
		case SlopeRating.Medium:
			return Game.Data.VisitorsData.NeedChallengeFactorSlopeAngleMedium;
		case SlopeRating.Easy:
			return Game.Data.VisitorsData.NeedChallengeFactorSlopeAngleEasy;
		default:
			return Game.Data.VisitorsData.NeedChallengeFactorSlopeAngleFlat;
		}
	}

	/// <summary>
	/// On a slope the energy change is the fixed slope rate, while lifts and services supply their
	/// own runtime rate. Outside all three, the loss grows with time since the last such tick:
	/// leaving a lift at hour 10.0 and checking at 10.5 gives 0.5.
	/// </summary>
	private void ComputeNeedEnergy()
	{
		if (m_currentSlope != null)
		{
			m_lastTimeNeedEnergyGain = Game.GameTimeHours.Time;
			ModifyNeed(
				EVisitorNeed.Energy,
				Game.Data.VisitorsData.NeedEnergySlopeLost * Game.GameTimeHours.Elapsed);
		}
		else if (m_currentLift != null)
		{
			m_lastTimeNeedEnergyGain = Game.GameTimeHours.Time;
			ModifyNeed(
				EVisitorNeed.Energy,
				m_currentLift.RuntimeData.Energy * Game.GameTimeHours.Elapsed);
		}
		else if (m_currentService != null)
		{
			m_lastTimeNeedEnergyGain = Game.GameTimeHours.Time;
			ModifyNeed(
				EVisitorNeed.Energy,
				m_currentService.RuntimeData.Energy * Game.GameTimeHours.Elapsed);
		}
		else
		{
			var timeOutside = Game.GameTimeHours.Time - m_lastTimeNeedEnergyGain;

			ModifyNeed(
				EVisitorNeed.Energy,
				Game.Data.VisitorsData.GetEnergyLostData(timeOutside) * Game.GameTimeHours.Elapsed);
		}
	}

	/// <summary>
	/// Samples the security influence map at the visitor's 2D simulation position and converts that
	/// value into a gain rate.
	/// </summary>
	private void ComputeNeedSecurity()
	{
		var need = Game.Data.VisitorsData.GetSecurityGainData(Game.InfluenceMaps.Security.GetAt(m_visitor.Agent.SimulationPosition2D)) * Game.GameTimeHours.Elapsed;

		ModifyNeed(
			EVisitorNeed.Security,
			need);
	}

	/// <summary>
	/// Same pattern as security, using the attractiveness map.
	/// </summary>
	private void ComputeNeedAttractivness()
	{
		var need = Game.Data.VisitorsData.GetAttractivnessGainData(Game.InfluenceMaps.Attractivness.GetAt(m_visitor.Agent.SimulationPosition2D)) * Game.GameTimeHours.Elapsed;

		ModifyNeed(
			EVisitorNeed.Attractivness,
			need);
	}

	/// <summary>
	/// Resetting distance while fallen makes endurance gain restart from zero distance after
	/// getting up.
	/// </summary>
	private void ComputeNeedEndurance()
	{
		if (m_visitor.Health.IsFallen)
			m_currentDistanceInRun = 0;

		if (m_currentSlope != null)
		{
			ModifyNeed(
				EVisitorNeed.Endurance,
				Game.Data.VisitorsData.GetEnduranceGainData(m_currentDistanceInRun) * Game.GameTimeHours.Elapsed);
		}
		else
		{
			// Rest time counts from the last slope tick, since NotifyStartSlope and TriggerSlope
			// refresh m_lastTimeInRun.
			var timeRest = Game.GameTimeHours.Time - m_lastTimeInRun;

			ModifyNeed(
				EVisitorNeed.Endurance,
				Game.Data.VisitorsData.GetEnduranceLostData(timeRest) * Game.GameTimeHours.Elapsed);
		}
	}

	/// <summary>
	/// Any service with a need that includes the Food flag counts as eating. While the visitor is
	/// inside it, the timestamp is refreshed, so the time since eating stays 0.
	/// </summary>
	private void ComputeNeedFood()
	{
		if (m_currentService != null && m_currentService.VisitorNeeds.FirstOrDefault(x => x.Need.HasFlag(EVisitorNeed.Food)) != null)
		{
			m_lastTimeEating = Game.GameTimeHours.Time;
		}

		var timeSinceLastEating = Game.GameTimeHours.Time - m_lastTimeEating;

		ModifyNeed(
			EVisitorNeed.Food,
			Game.Data.VisitorsData.GetFoodValueSinceEating(timeSinceLastEating) * Game.GameTimeHours.Elapsed);
	}

	/// <summary>
	/// A lift with positive Heat applies that rate and refreshes the timestamp. A lift with zero or
	/// negative Heat falls back to the same time-based curve used outside. Inside a heating service
	/// only the timestamp moves, and a service without Heat changes nothing that tick.
	/// </summary>
	private void ComputeNeedHeat()
	{
		if (m_currentLift != null)
		{
			var value = m_currentLift.RuntimeData.Heat;
			if (value <= 0)
			{
				var timeSinceGainHeat = Game.GameTimeHours.Time - m_lastTimeGainHeat;
				value = Game.Data.VisitorsData.GetHeatValueSinceGainHeat(timeSinceGainHeat);
			}
			else
			{
				m_lastTimeGainHeat = Game.GameTimeHours.Time;
			}

			value *= Game.GameTimeHours.Elapsed;
			ModifyNeed(EVisitorNeed.Heat, value);
		}
		else if (m_currentService != null)
		{
			if (m_currentService.VisitorNeeds.FirstOrDefault(x => x.Need.HasFlag(EVisitorNeed.Heat)) != null)
			{
				m_lastTimeGainHeat = Game.GameTimeHours.Time;
			}
		}
		else
		{
			var timeSinceGainHeat = Game.GameTimeHours.Time - m_lastTimeGainHeat;
			ModifyNeed(EVisitorNeed.Heat, Game.Data.VisitorsData.GetHeatValueSinceGainHeat(timeSinceGainHeat) * Game.GameTimeHours.Elapsed);
		}
	}

	/// <summary>
	/// Changes only while on a slope, based on that slope's occupancy; elsewhere the need is left
	/// unchanged.
	/// </summary>
	private void ComputeFrequentation()
	{
		if (m_currentSlope != null)
			ModifyNeed(
				EVisitorNeed.Frequentation,
				Game.Data.VisitorsData.GetFrequentationSlopeOccupency(m_currentSlope.GameplayData.Occupency) * Game.GameTimeHours.Elapsed);
	}

	/// <summary>
	/// While the visitor is fallen, gains become 0 and losses pass through: +0.3 is dropped, while
	/// -0.3 is applied.
	/// </summary>
	private void ModifyNeed(EVisitorNeed a_needType, float a_value)
	{
		if (!CanGainNeeds && a_value >= 0)
			a_value = 0;

		m_visitor.NeedController.ModifyNeed(a_needType, a_value);
	}

	private bool CanGainNeeds =>
		!m_visitor.Health.IsFallen;

	#endregion

	#region Events

	/// <summary>
	/// Animations fire only when the value crosses a threshold: going from 80 to 86 plays
	/// SatisfactionUp, while going from 86 to 90 plays nothing.
	/// </summary>
	internal void OnSatisfactionChanged(float a_previousValue, float a_currentValue)
	{
		const float satisfactionValueUp = 85.0f;
		const float satisfactionValueDown = 15.0f;
		if (a_previousValue < satisfactionValueUp && a_currentValue >= satisfactionValueUp)
			m_visitor.EventAnimationController.PlayEventAnimation(VisitorEventAnimationController.EVisitorEventAnimation.SatisfactionUp);
		if (a_previousValue > satisfactionValueDown && a_currentValue <= satisfactionValueDown)
			m_visitor.EventAnimationController.PlayEventAnimation(VisitorEventAnimationController.EVisitorEventAnimation.SatisfactionDown);
	}

	internal void NotifyStartSlope(Slope slope)
	{
		// Repeating the notification for the same slope leaves the streak, timers and counters
		// untouched.
		if (slope == m_currentSlope) return;

		m_currentSlope = slope;
		m_currentSlopeSectionDifficultyDelta = 0;
		m_lastTimeInRun = Game.GameTimeHours.Time;
		m_currentSlopeTime = 0;

		// Exploration is evaluated before the history entry for this run is requested.
		TriggerNeedExplorationComputation(m_currentSlope);

		// Reset counter
		m_afraidCounter = 0f;
		m_boredCounter = 0f;

		// Start entry in history.
		var entry = m_visitor.History.GetSlopeEntry(m_currentSlope);
	}

	/// <summary>
	/// Start and end times are positions along the control curve, so a section from 0.2 to 0.25 on
	/// a curve of length 400 adds 20 to the run distance.
	/// </summary>
	internal void TriggerSlope(Slope slope, float startTime, float endTime)
	{
		m_currentSlopeTime = endTime;

		var mid = 0.5f * (startTime + endTime);
		// The midpoint of the section picks the control point whose rating is read.
		var index = slope.ControlCurve.GetLastIndexBefore(mid);

		var length = (endTime - startTime) * slope.ControlCurve.Length;
		m_currentDistanceInRun += length;

		var rating = slope.GameplayData.PointsNew[index].LocalCurrentRating;
		var skill = SlopeRatingHelper.DifficultyFromRating(rating);

		m_lastTimeInRun = Game.GameTimeHours.Time;
	}

	internal void NotifySlopeSectionComplete(Slope slope, float startTime, float endTime)
	{
		// Closes the entry of m_currentSlope rather than the parameter, so this must run before
		// the field is cleared.
		m_visitor.History.CloseEntry(m_visitor.History.GetSlopeEntry(m_currentSlope));
		m_currentSlopeTime = 1;
		m_currentSlope = null;
	}

	/// <summary>
	/// Falling probability is a percentage. The skill delta is scaled to tenths, so difficulty 7
	/// against skill 3 gives 0.4. The curve value at 0.4, times 100, is added to the visitor's base
	/// probability and compared with a roll in 0 to 100.
	/// </summary>
	internal void TriggerSlopeFallingComputation(Slope a_slope, float a_currentTime, int a_currentIndex)
	{
		if (m_visitor.Health.IsFallen)
			return;

		m_currentSlopeTime = a_currentTime;

		var index = a_slope.ControlCurve.GetLastIndexBefore(a_currentTime);
		var rating = a_slope.GameplayData.PointsNew[index].LocalCurrentRating;
		var skill = SlopeRatingHelper.DifficultyFromRating(rating);

		var skillDelta = (skill.Value - m_visitor.Profile.Skill.Value) / 10f;
		var fallingProbability = m_visitor.Profile.BaseFallingProbability;

		fallingProbability += Game.Data.VisitorsData.FallingProbability.Evaluate(skillDelta) * 100;

		if (fallingProbability > 0
			&& UnityEngine.Random.Range(0, 100f) < fallingProbability)
		{
			TriggerFalling(a_slope);
		}
	}

	internal void TriggerFalling(Slope a_slope)
	{
		// A visitor already down cannot fall again until it gets up.
		if (m_visitor.Health.IsFallen)
			return;

		VisitorsData.FallingWeightTypeData selectedWeightedData = null;

		// Speed is normalised to 0 to 1 and bucketed: with 4 brackets and 60% of max speed, the
		// bracket size is 0.25 and the index is 2. At exactly max speed the index is 4.
		var speedAsSpeed = Mathf.Clamp01(m_visitor.Agent.LocomotionSystem.Velocity.magnitude / SkiingLocomotionControler.MaxSpeed);
		var bracketSize = 1f / Game.Data.VisitorsData.FallingBracketCount;
		var bracketIndex = Mathf.FloorToInt(speedAsSpeed / bracketSize);

		var totalWeight = 0f;
		foreach(var entry in Game.Data.VisitorsData.FallingTypeWeights)
		{
			totalWeight += entry.GetWeight(bracketIndex);
		}

		// Weighted pick over cumulative ranges: with weights 2, 1, 1 and a roll of 2.5, the second
		// entry is chosen. If the weights sum to zero, no entry matches and no fall happens.
		var randomWeight = DORBEDEX.RandomHelper.NextFloat(Core.Random, 0, totalWeight);
		var currentWeight = 0f;
		foreach (var entry in Game.Data.VisitorsData.FallingTypeWeights)
		{
			var weight = entry.GetWeight(bracketIndex);
			if(currentWeight <= randomWeight && randomWeight < currentWeight + weight)
			{
				selectedWeightedData = entry;
				break;
			}

			currentWeight += weight;
		}

		if(selectedWeightedData != null)
		{
			var finalData = Game.Data.VisitorsData.GetFalling(selectedWeightedData.Type, Core.Random);
			m_visitor.Health.RegisterFall(finalData);

			// RegisterFall has already marked the visitor fallen, so this value is applied only if
			// it is negative.
			ModifyNeed(
				EVisitorNeed.Energy,
				Game.Data.VisitorsData.NeedEnergyFallingLost);

			// Fall!
			m_visitor.Agent.LocomotionSystem.Fall();

			// Create falling influence map source
			if (m_fallingSecuritySource != null)
			{
				m_fallingSecuritySource.StartPosition = m_fallingSecuritySource.EndPosition = m_visitor.Agent.SimulationPosition2D;
				Game.InfluenceMaps.Security.MarkSourceChanged(m_fallingSecuritySource);
			}
			else
			{
				m_fallingSecuritySource = new InfluenceSource(m_visitor.Agent.SimulationPosition2D, Game.Data.InfluenceData.FallingSecurity, Game.Data.InfluenceData.FallingRadius);
				Game.InfluenceMaps.Security.AddSource(m_fallingSecuritySource);
			}
			Game.InfluenceMaps.BuildSecurityMap();
		}
	}

	/// <summary>
	/// Called by the healing controller when healing completes or fails; removing the source stops
	/// the fall spot from lowering security.
	/// </summary>
	internal void TriggerGetUp()
	{
		m_visitor.Agent.LocomotionSystem.GetUp();

		// Falling source removed
		if (m_fallingSecuritySource != null)
		{
			Game.InfluenceMaps.Security.RemoveSource(m_fallingSecuritySource);
			m_fallingSecuritySource = null;
			Game.InfluenceMaps.BuildSecurityMap();
		}
	}

	/// <summary>
	/// NotifyStartService and TriggerService both set the current service, which the energy, food
	/// and heat ticks read.
	/// </summary>
	internal void NotifyStartService(VisitorNeedBuildingScript a_serviceBuilding)
	{
		m_currentService = a_serviceBuilding;

		// Start entry in history.
		var entry = m_visitor.History.GetServiceEntry(a_serviceBuilding);
	}

	internal void TriggerService(VisitorNeedBuildingScript a_serviceBuilding)
	{
		m_currentService = a_serviceBuilding;

		var entry = m_visitor.History.GetServiceEntry(a_serviceBuilding);
	}

	internal void NotifyEndService(VisitorNeedBuildingScript a_serviceBuilding)
	{
		// Close entry in history.
		m_currentService = null;
		// The service field is cleared first; the history entry is looked up through the
		// parameter.
		m_visitor.History.CloseEntry(m_visitor.History.GetServiceEntry(a_serviceBuilding));
	}

	internal void NotifyStartLiftWaitingLine(Lift lift)
	{
		// Joining a lift line ends the run, so the endurance gain on the next slope starts from
		// zero distance.
		m_currentDistanceInRun = 0f;

		// Start entry in history.
		var entry = m_visitor.History.GetLiftQueueEntry(lift);
	}

	internal void TriggerLiftWaitingLine(Lift lift, float a_previousTime, float a_delta)
	{
		// 1 mn
		if (a_previousTime + a_delta > 60f)
			m_visitor.MoodController.StartMood(VisitorMoodController.EVisitorMood.Impatient);

		m_boredCounter = 0f;
		m_afraidCounter = 0f;
		m_loveItCounter = 0f;

		var entry = m_visitor.History.GetLiftQueueEntry(lift);
	}

	internal void NotifyEndLiftWaitingLine(Lift lift)
	{
		// Close entry in history.
		m_visitor.MoodController.StopMood(VisitorMoodController.EVisitorMood.Impatient);
		m_visitor.History.CloseEntry(m_visitor.History.GetLiftQueueEntry(lift));
	}

	internal void NotifyStartLift(Lift a_lift)
	{
		m_currentLift = a_lift;

		// Start liftEntry in history.
		var entry = m_visitor.History.GetLiftEntry(m_currentLift);
	}


	internal void TriggerLift(Lift a_lift, float a_delta)
	{
		// The history lookup uses m_currentLift, not the parameter.
		var entry = m_visitor.History.GetLiftEntry(m_currentLift);
	}

	internal void NotifyEndLift(Lift a_lift)
	{
		// The entry is closed before the lift field is cleared, because the lookup reads that
		// field.
		m_visitor.History.CloseEntry(m_visitor.History.GetLiftEntry(m_currentLift));
		m_currentLift = null;
	}

	#endregion

	#region SaveLoad

	/// <summary>
	/// Buildings are stored by Guid, and an absent building is stored as the default Guid.
	/// </summary>
	public SaveDataBlock GetSaveData()
	{
		var data = new VisitorGameplaySaveData.V1()
		{
			SlopeId = m_currentSlope != null ? m_currentSlope.BuildingController.Guid : default,
			LiftId = m_currentLift != null ? m_currentLift.BuildingController.Guid : default,
			ServiceId = m_currentService != null ? m_currentService.BuildingController.Guid : default,
			CurrentSlopeTime = m_currentSlopeTime,
			LastTimeNeedEnergyGain = m_lastTimeNeedEnergyGain,
			LastTimeUnsecure = m_lastTimeUnsecure,
			CurrentDistanceInRun = m_currentDistanceInRun,
			LastTimeInRun = m_lastTimeInRun,
			DifferentSlopeCount = m_differentSlopeCount,
			LastTimeEating = m_lastTimeEating,
			LastTimeGainHeat = m_lastTimeGainHeat,
			CurrentSlopeSectionDifficultyDelta = m_currentSlopeSectionDifficultyDelta,
		};

		return SaveUtility.AsDataBlock(data);
	}

	/// <summary>
	/// Each building is found again by Guid; when none matches, the current field keeps its value.
	/// Timestamps are absolute game hours and are restored unchanged.
	/// </summary>
	public void LoadSaveData(SaveDataBlock a_data)
	{
		var data = a_data.As<VisitorGameplaySaveData.V1>();

		var building = Game.BuildingService.Buildings.Find(x => x.BuildingComponent.Controller.Guid == data.SlopeId);
		if (building != null)
			m_currentSlope = (building.Script as SlopeScript).Slope;

		building = Game.BuildingService.Buildings.Find(x => x.BuildingComponent.Controller.Guid == data.LiftId);
		if (building != null)
			m_currentLift = (building.Script as LiftScript).Lift;

		building = Game.BuildingService.Buildings.Find(x => x.BuildingComponent.Controller.Guid == data.ServiceId);
		if (building != null)
			m_currentService = building.Script as VisitorNeedBuildingScript;

		m_currentSlopeTime = data.CurrentSlopeTime;
		m_lastTimeNeedEnergyGain = data.LastTimeNeedEnergyGain;
		m_lastTimeUnsecure = data.LastTimeUnsecure;
		m_currentDistanceInRun = data.CurrentDistanceInRun;
		m_lastTimeInRun = data.LastTimeInRun;
		m_differentSlopeCount = data.DifferentSlopeCount;
		m_lastTimeEating = data.LastTimeEating;
		m_lastTimeGainHeat = data.LastTimeGainHeat;
		m_currentSlopeSectionDifficultyDelta = data.CurrentSlopeSectionDifficultyDelta;
	}
	#endregion
}
