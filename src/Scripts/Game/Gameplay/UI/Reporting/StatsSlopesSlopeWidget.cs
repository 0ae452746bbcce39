/*
 * One row of the slopes report, bound to a slope by Inflate. Update refreshes it every frame from
 * the slope's name, selected and current ratings, durability, occupancy and open state. Update
 * does nothing until a target is set. Clicks are forwarded through OnSlopeSelectedCallback, and
 * SetSelected drives the animator's "Selected" flag.
 */
using System;
using TMPro;
using UnityEngine;

public class StatsSlopesSlopeWidget : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI m_NameText;
	[SerializeField] private TextMeshProUGUI m_StatusText;
	[SerializeField] private SelectionSlopeRatingsRatingWidget m_RatingSelectedComponent;
	[SerializeField] private SelectionGaugeWidget m_QualityGaugeComponent;
	[SerializeField] private SelectionSlopeRatingsRatingWidget m_RatingActualComponent;
	[SerializeField] private SelectionGaugeWidget m_AttendanceGaugeComponent;
	[SerializeField] private Animator m_AnimatorController;

	internal Slope Target { get; private set; }

	public Action<StatsSlopesSlopeWidget> OnSlopeSelectedCallback;

	public void Inflate(Slope a_target)
	{
		Target = a_target;
		// The animator keeps its state when the row's object is disabled, so the selection
		// highlight persists across hiding.
		m_AnimatorController.keepAnimatorControllerStateOnDisable = true;
		Build();
	}

	private void Build()
	{
		m_NameText.text = Target.Name;
		// Both gauges span 0 to 100. Update feeds them the durability percent and the occupancy as
		// they are.
		m_QualityGaugeComponent.Inflate(true, 0f, 100f);
		m_AttendanceGaugeComponent.Inflate(true, 0f, 100f);
	}	

	private void Update()
	{
		if (Target == null)
		{
			return;
		}

		m_NameText.text = Target.Name;

		m_RatingSelectedComponent.SetRating(Target.GameplayData.SelectedRating);

		m_QualityGaugeComponent.UpdateValue(Target.DurabilityAspect.DurabilityPercent);

		m_RatingActualComponent.SetRating(Target.GameplayData.CurrentRating);

		m_AttendanceGaugeComponent.UpdateValue(Target.GameplayData.Occupency);

		// The status text is translated every frame, so a language change shows up without a
		// rebuild.
		m_StatusText.text = Target.GameplayData.IsOpen ? LocalizationUtils.GetTranslation("COMMON_OPEN") : LocalizationUtils.GetTranslation("COMMON_CLOSE");
	}		

	public void OnClicked()
	{
		if (OnSlopeSelectedCallback != null)
		{
			OnSlopeSelectedCallback(this);
		}
	}

	public void SetSelected(bool a_isSelected)
	{
		m_AnimatorController.SetBool("Selected", a_isSelected);
	}		

	/// <summary>
	/// Triggers the zoom action of the slope's building script. Target must already be set by
	/// Inflate.
	/// </summary>
	public void ZoomOnTarget()
	{
		(Target.BuildingController.Script as BaseBuildingScript).m_ActionZoom.OnAction();
	}
}
