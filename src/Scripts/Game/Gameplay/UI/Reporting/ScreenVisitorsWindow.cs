/*
 * Lists one row per visitor profile controller, keeps one row selected, mirrors it in the detailed
 * profile panel, and shows the visitor count and satisfaction. Build recreates the rows and
 * reselects one. Show rebuilds only when some profile has no row, then reselects the stored row
 * and fires the shown callback. Row clicks come back through OnProfileSelected, which fires the
 * profile-shown callback only when the selection actually changes. Update refreshes the visitor
 * count and the satisfaction icon and percentage every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScreenVisitorsWindow : StatsWindow
{
	/// <summary>
	/// Static hook that is invoked at the end of every Show.
	/// </summary>
	public static Action OnStatsWindowProfilesShownCallback;
	/// <summary>
	/// Static hook that is invoked from OnProfileSelected only when a different row becomes
	/// selected.
	/// </summary>
	public static Action OnStatsWindowProfilesProfileShownCallback;

	[Header("Global")]
	[SerializeField] private TextMeshProUGUI m_VisitorsCountText;
	[SerializeField] private TextMeshProUGUI m_ProfilesCountText;
	[SerializeField] private Image m_SatisfactionImage;
	[SerializeField] private TextMeshProUGUI m_SatisfactionValue;

	[Header("Profiles")]
	[SerializeField] private VisitorsWindowProfileWidget visitorLineWidgetModel;
	[SerializeField] private Transform visitorLineWidgetRoot;

	[Header("Profile")]
	[SerializeField] private VisitorsWindowProfileDetailedWidget m_ProfileDetailedController;
	
	private readonly List<VisitorsWindowProfileWidget> m_widgets = new List<VisitorsWindowProfileWidget>();

	/// <summary>
	/// DestroyImmediate in Build destroys the stored row, and Unity's null check then reports it as
	/// null. So after a rebuild the selection falls back to the first row.
	/// </summary>
	private VisitorsWindowProfileWidget m_previousWidgetSelected;
	
	#region AbstractView implementation
	protected override void Init()
	{
		base.Init();

        // Init does not build. The first build comes from Show, which finds every profile missing
        // from the still-empty row list.
        I2.Loc.LocalizationManager.OnLocalizeEvent += Build;
	}
	private void OnDestroy()
	{
        I2.Loc.LocalizationManager.OnLocalizeEvent -= Build;
	}

	private void Build()
	{
		// The loop walks backwards because each DestroyImmediate shifts the indices of the
		// remaining children.
		for (int i = visitorLineWidgetRoot.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(visitorLineWidgetRoot.GetChild(i).gameObject);
		}

		m_widgets.Clear();

		foreach (DemoVisitorProfileController profile in Game.DemoGameplayControler.ProfilControllers)
		{
			VisitorsWindowProfileWidget widget = Instantiate(visitorLineWidgetModel, visitorLineWidgetRoot);
			widget.Inflate(profile.Profile);
			// Each row reports its clicks back here, so a click reselects the row and refreshes
			// the detailed panel.
			widget.OnVisitorsProfileSelectedCallback = OnProfileSelected;
			m_widgets.Add(widget);
		}

		if (m_previousWidgetSelected == null && m_widgets.Count > 0)
		{
			m_previousWidgetSelected = m_widgets[0];
		}

		if (m_previousWidgetSelected != null)
		{
			// The stored row was just set to this argument, so this call does not fire the
			// profile-shown callback. It only fills the panel and the row highlights.
			OnProfileSelected(m_previousWidgetSelected);
		}

		m_ProfilesCountText.text = string.Format("{0:0}", Game.DemoGameplayControler.ProfilControllers.Count);
	}
	protected override void Show()
	{
		base.Show();

		Game.DemoGameplayControler.OnProfileUnlocked += OnVisitorProfileUnlocked;

		bool anyMissing = false;

		// A rebuild is triggered only when some profile controller has no row with the same
		// profile. Extra rows do not trigger one.
		foreach (DemoVisitorProfileController profileController in Game.DemoGameplayControler.ProfilControllers)
		{
			if (m_widgets.Find(x => x.Profile == profileController.Profile) == null)
			{
				anyMissing = true;
				break;
			}
		}

		if (anyMissing)
		{
			Build();
		}

		if (m_previousWidgetSelected == null && m_widgets.Count > 0)
		{
			m_previousWidgetSelected = m_widgets[0];
		}

		if (m_previousWidgetSelected != null)
		{
			// The detailed panel is filled again on every show, so it reflects the current profile
			// data.
			OnProfileSelected(m_previousWidgetSelected);
		}

		if (OnStatsWindowProfilesShownCallback != null)
		{
			OnStatsWindowProfilesShownCallback();
		}
	}
	protected override void Hide()
	{
		base.Hide();

		Game.DemoGameplayControler.OnProfileUnlocked -= OnVisitorProfileUnlocked;
	}

	#endregion

	#region Profile unlocking
	private void OnVisitorProfileUnlocked(VisitorProfile a_profile)
	{
		Build();
	}
	#endregion		

	#region Profiles
	/// <summary>
	/// A differing row fires the static callback and becomes the stored selection. In every case
	/// the detailed panel is filled from this row's profile. Every row's Selected flag is then set,
	/// true only for this row.
	/// </summary>
	private void OnProfileSelected(VisitorsWindowProfileWidget a_profileWidget)
	{
		if (a_profileWidget != m_previousWidgetSelected)
		{
			if (OnStatsWindowProfilesProfileShownCallback != null)
			{
				OnStatsWindowProfilesProfileShownCallback();
			}

			m_previousWidgetSelected = a_profileWidget;
		}

		m_ProfileDetailedController.Inflate(a_profileWidget.Profile);
		foreach (VisitorsWindowProfileWidget w in m_widgets)
		{
			w.SetSelected(w == a_profileWidget);
		}		        
	}

	/// <summary>
	/// Selects the first row whose profile matches. If no row matches, nothing happens.
	/// </summary>
	public void FocusProfile(VisitorProfile a_profile)
	{
		foreach (VisitorsWindowProfileWidget profileWidget in m_widgets)
		{
			if (profileWidget.Profile == a_profile)
			{
				OnProfileSelected(profileWidget);
				return;
			}
		}
	}
	#endregion	

	#region Global
	private void Update()
	{
		float visitorsAverageSatisfaction = Game.DemoData.VisitorBaseSatisfaction;

		if (Game.DemoGameplayControler.ProfilControllers.Count > 0)
		{
			visitorsAverageSatisfaction = 0;

			foreach (DemoVisitorProfileController controller in Game.DemoGameplayControler.ProfilControllers)
			{
				visitorsAverageSatisfaction += controller.GetAverageSatisfaction();
			}

			visitorsAverageSatisfaction /= Game.DemoGameplayControler.ProfilControllers.Count;
		}

		m_VisitorsCountText.text = string.Format("{0:0}", Game.ResortService.Visitors.Count);

		// The displayed satisfaction comes from the gameplay controller's overall average. The
		// sprite is picked from the satisfaction range, and the text is rounded, so 72.4 shows as
		// "72%".
		float satisfaction = Game.DemoGameplayControler.AverageSatisfaction;

		m_SatisfactionImage.sprite = Game.Data.SatisfactionRange.GetDescription(satisfaction).thumbnail;
		m_SatisfactionValue.text = string.Format("{0:0}%", satisfaction);
	}
	#endregion	
}
