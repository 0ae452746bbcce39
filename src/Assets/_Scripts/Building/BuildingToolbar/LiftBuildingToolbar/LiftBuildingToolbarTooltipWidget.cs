/*
 * Fills the lift tooltip from the targeted LiftBuildingWidget: name, description, capacity, one
 * workforce icon per worker, length, height and slope limits, and colour-coded influence values.
 * It does nothing beyond the base build while no target is set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LiftBuildingToolbarTooltipWidget : BuildingToolbarTooltipWidget<LiftBuildingWidget>
{
	#region Fields
	[Header("General")]
	[SerializeField] private TextMeshProUGUI m_NameText;
	[SerializeField] private TextMeshProUGUI m_Description;
	[SerializeField] private TextMeshProUGUI m_Capacity;
	[SerializeField] private Transform m_WorkforcesRoot;
	[SerializeField] private GameObject m_WorkforceModel;

	[Header("Parameters")]
	[SerializeField] private TextMeshProUGUI m_LengthMax;
	[SerializeField] private TextMeshProUGUI m_LengthMin;
	[SerializeField] private TextMeshProUGUI m_HeightMax;
	[SerializeField] private TextMeshProUGUI m_SteepnessMax;

	[Header("Influence")]
	[SerializeField] private TextMeshProUGUI m_Energy;
	[SerializeField] private TextMeshProUGUI m_Heat;
	[SerializeField] private TextMeshProUGUI m_Attractivness;
	#endregion

	protected override void Build()
	{
		base.Build();

		// The base build runs first, so an empty target leaves the text fields as they were.
		if (Target == null)
        {
			return;
        }

		//General
		m_NameText.text = Target.BuidlingDescriptor.NameLocalized;
		m_Description.text = Target.BuidlingDescriptor.DescriptionLocalized;
		// Capacity is Speed times seats per vehicle divided by DistanceBetweenVehicles; for
		// example, speed 10 with 4 seats and a distance of 20 gives 2.
		float capacity = Target.Script.Template.Speed * Target.Script.Template.Vehicle.Seats.Length / Target.Script.Template.DistanceBetweenVehicles;
		// The "#" format prints no digits when the value rounds to zero, so only the unit text
		// would appear.
		m_Capacity.text = String.Format("{0:#} " + LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER_PER_HOUR"), capacity);
		
		// Old workforce icons are destroyed at once so the count matches the new target; then one
		// icon is created per WorkerCount, and none when it is zero.
		for(int i = m_WorkforcesRoot.childCount - 1; i >= 0; --i)
        {
			DestroyImmediate(m_WorkforcesRoot.GetChild(i).gameObject);
		}

		for(int i = 0; i < Target.Script.Template.WorkerCount; i++)
        {
			GameObject.Instantiate(m_WorkforceModel, m_WorkforcesRoot);
        }
    
		//Parameters
		m_LengthMin.text = string.Format("{0:#} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), Target.Script.Template.MinLength);
		m_LengthMax.text = string.Format("{0:#} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), Target.Script.Template.MaxLength);
		// The maximum height shown is the MaxBest value of the elevation constraint.
		m_HeightMax.text = string.Format("{0:#} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), Target.Script.Template.ConstructionConstraints.ElevationTooHighConstraint.MaxBest);
		m_SteepnessMax.text = string.Format("{0:#} " + LocalizationUtils.GetTranslation("COMMON_UNIT_DEGREE"), Target.Script.Template.MaxSlopeAngle);

		//Influences
		m_Attractivness.text = ValueFormater.FormatWithColor(Target.BuidlingDescriptor.AttractivnessValue);
		m_Energy.text = ValueFormater.FormatWithColor(Game.Data.VisitorsData.GetEnergyLiftGainData(Target.Script.Template));
		m_Heat.text = ValueFormater.FormatWithColor(Game.Data.VisitorsData.GetHeatLiftValue(Target.Script.Template));

	}

}
