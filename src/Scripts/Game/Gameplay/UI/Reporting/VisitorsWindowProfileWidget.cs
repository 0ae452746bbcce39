/*
 * A row in the visitors list for one profile, showing its name, skill level, satisfaction and
 * visitor count against a maximum. Inflate looks up the profile's controller and maximum visitor
 * count once. Update refreshes the satisfaction icon, the percentage and the count text every
 * frame while a controller is bound. Clicks go to OnVisitorsProfileSelectedCallback, which the
 * visitors window assigns.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VisitorsWindowProfileWidget : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI m_nameText;

	[SerializeField] private VisitorSkiLevelsWidget m_skiLevelComponent;
	[SerializeField] private TextMeshProUGUI m_countText;
	[SerializeField] private Animator m_AnimatorController;

	[SerializeField] private Image m_SatisfactionIcon;
	[SerializeField] private TextMeshProUGUI m_SatisfactionValue;

	public Action<VisitorsWindowProfileWidget> OnVisitorsProfileSelectedCallback;

	internal VisitorProfile Profile { get; private set; }

	private DemoVisitorProfileController m_controller;
	private int m_visitorsMax;

	public void Inflate(VisitorProfile a_profile)
	{
		Profile = a_profile;
		m_controller = Game.DemoGameplayControler.ProfilControllers.Find(c => c.Profile == Profile);
		// A controller for this profile must exist, because the maximum is read through the
		// controller that Find returned.
		m_visitorsMax = Game.DemoData.GetVisitorsMax(m_controller.Profile);

		// The animator keeps its state when the row's object is disabled, so the highlight
		// survives hiding.
		m_AnimatorController.keepAnimatorControllerStateOnDisable = true;	

		m_skiLevelComponent.Inflate((int)Profile.Skill.Value);

		Build();
	}

	private void Build()
	{
		m_nameText.text = Profile.NameLocalized;
	}	

	private void Update()
	{
		if (m_controller == null)
		{
			return;
		}

		float satisfaction = m_controller.GetAverageSatisfaction();

		m_SatisfactionIcon.sprite = Game.Data.SatisfactionRange.GetDescription(satisfaction).thumbnail;
		m_SatisfactionValue.text = string.Format("{0:0}%", satisfaction);

		// For example, 3 visitors with a maximum of 10 are shown as "3/10".
		m_countText.text = string.Format("{0:0}/{1}", m_controller.Visitors.Count, m_visitorsMax);
	}

	public void OnClicked()
	{
		if (OnVisitorsProfileSelectedCallback != null)
		{
			OnVisitorsProfileSelectedCallback(this);
		}
	}

	public void SetSelected(bool a_isSelected)
	{
		m_AnimatorController.SetBool("Selected", a_isSelected);
	}
}
