/*
 * Shows one need for one visitor profile. A gauge shows the need's average value across the
 * profile's visitors, and each range widget shows how many visitors fall in its range. Inflate
 * stores the need and the controller, and Build sets the localized title and forces an immediate
 * refresh. After that, Update recomputes about once per second using a countdown.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class VisitorsWindowNeedWidget : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI m_TitleText;
	[SerializeField] private SelectionGaugeWidget m_GaugeWidget;
	[SerializeField] private VisitorsWindowNeedRangeWidget[] m_Ranges = new VisitorsWindowNeedRangeWidget[0];

	public EVisitorNeed Need { get; private set; }
	public DemoVisitorProfileController ProfileController { get; private set; }

	public void Inflate(EVisitorNeed a_need, DemoVisitorProfileController a_profileController)
	{
		Need = a_need;
		ProfileController = a_profileController;
		Build();
	}

	private void Build()
	{
		m_TitleText.text = LocalizationUtils.GetTranslation(VisitorNeedsUtils.GetNeedNameKey(Need));

		m_updateCounter = 0f;
		Update();
	}

	/// <summary>
	/// This is a countdown in seconds. Build sets it to 0, so the first Update computes at once and
	/// then waits one second.
	/// </summary>
	private float m_updateCounter = 1f;
	private const float CONST_UPDATE_TIMING_SECONDS = 1f;

	private void Update()
	{
		if (ProfileController == null)
		{
			return;
		}

		// At 60 fps each frame subtracts about 0.0167, so roughly 60 frames are skipped between
		// refreshes.
		if (m_updateCounter > 0f)
		{
			m_updateCounter -= Time.deltaTime;
			return;
		}

		m_updateCounter = CONST_UPDATE_TIMING_SECONDS;

		//Update gauge and ranges
		Dictionary<VisitorsWindowNeedRangeWidget, int> visitorsByRange = new Dictionary<VisitorsWindowNeedRangeWidget, int>();

		// The configured start value is shown when the profile has no visitors.
		float globalValue = Game.Data.VisitorsData.NeedsDefautlStartValue;

		if (ProfileController.Visitors.Count > 0)
		{
			for (int i = 0; i < ProfileController.Visitors.Count; ++i)
			{
				VisitorSatisfactionGauge gauge = ProfileController.Visitors[i].NeedController.GetNeed(Need);
				float value = gauge.Value;

				//Global value
				if (i == 0)
				{
					// The first visitor's value replaces the default instead of adding to it.
					// Values 20 and 60 give 80 / 2 = 40.
					globalValue = value;
				}
				else
				{
					globalValue += value;
				}

				//Visitors count per range
				foreach (VisitorsWindowNeedRangeWidget rangeWidget in m_Ranges)
				{
					if (rangeWidget.IsContain(value))
					{
						if (!visitorsByRange.ContainsKey(rangeWidget))
						{
							visitorsByRange.Add(rangeWidget, 0);
						}
						visitorsByRange[rangeWidget]++;
					}
				}
			}
			globalValue /= ProfileController.Visitors.Count;
		}

		// Ranges that received no visitors are set to 0, so counts from earlier refreshes do not
		// linger.
		foreach (VisitorsWindowNeedRangeWidget rangeWidget in m_Ranges)
		{
			if (visitorsByRange.ContainsKey(rangeWidget))
			{
				rangeWidget.SetValue(visitorsByRange[rangeWidget]);
			}
			else
			{
				rangeWidget.SetValue(0);
			}
		}

		m_GaugeWidget.UpdateValue(globalValue);
	}
}
