/*
 * Lists every resort slope as a row widget and shows the total slope length and how many slopes
 * have each selected rating. Build clears the rows and recreates them from the resort's slope
 * list. It runs on init, on each show, on every localization change, and on building changes while
 * the window is enabled. The rating counts are recomputed every frame in Update, independently of
 * Build.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ScreenSlopesWindow : StatsWindow
{
	[Header("Global")] 
	[SerializeField] private List<StatsSlopesRatingCountWidget> m_SlopeRatingWidgets = new List<StatsSlopesRatingCountWidget>();
	[SerializeField] private TextMeshProUGUI m_SlopeLengthText;

	[Header("Profiles")]
	[SerializeField] private StatsSlopesSlopeWidget m_SlopeLineWidgetModel;
	[SerializeField] private Transform m_VisitorLineWidgetRoot;

	private readonly List<StatsSlopesSlopeWidget> m_widgets = new List<StatsSlopesSlopeWidget>();
	private StatsSlopesSlopeWidget m_previousWidgetSelected;

	#region AbstractView implementation
	protected override void Init()
	{
		base.Init();

		Build();

		// This subscription lasts until OnDestroy, so rows and unit text are rebuilt on a language
		// change even while the window is hidden. Unity calls OnEnable before Start, so on first
		// activation Show builds once and Init builds again.
		I2.Loc.LocalizationManager.OnLocalizeEvent += Build;
	}
	private void OnDestroy()
	{
		I2.Loc.LocalizationManager.OnLocalizeEvent -= Build;
	}

	private void Build()
	{
		// The loop walks backwards because DestroyImmediate removes each child at once, which
		// shifts the indices of the children after it.
		for (int i = m_VisitorLineWidgetRoot.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(m_VisitorLineWidgetRoot.GetChild(i).gameObject);
		}

		m_widgets.Clear();

		foreach (Slope slope in Game.ResortService.Slopes)
		{
			StatsSlopesSlopeWidget widget = Instantiate(m_SlopeLineWidgetModel, m_VisitorLineWidgetRoot);
			widget.Inflate(slope);
			m_widgets.Add(widget);
		}

		if (m_previousWidgetSelected == null && m_widgets.Count > 0)
		{
			m_previousWidgetSelected = m_widgets[0];
		}

		float length = 0.0f;
		// The lengths of the slopes' control curves are summed. For example, 400.2 and 835.4 give
		// 1235.6.
		for (int i = 0; i < Game.ResortService.Slopes.Count; ++i)
		{
			length += Game.ResortService.Slopes[i].ControlCurve.Length;
		}
		// {0:0} rounds to a whole number, so 1235.6 is shown as "1236 " followed by the localized
		// meter word.
		m_SlopeLengthText.text = string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), length);
	}
	protected override void Show()
	{
		base.Show();

		// Subscribing here and unsubscribing in Hide limits building-driven rebuilds to the time
		// the window is enabled.
		Game.BuildingService.OnBuildingsChanged += OnBuildingChanged;

		Build();
	}

	protected override void Hide()
	{
		base.Hide();

		Game.BuildingService.OnBuildingsChanged -= OnBuildingChanged;
	}

	#endregion

	private void OnBuildingChanged()
	{
		Build();
	}	

	#region Global
	private void Update()
	{
		for (int i = 0; i < m_SlopeRatingWidgets.Count; ++i)
		{
			// Counts the slopes whose selected rating equals this widget's rating. Slopes whose
			// rating has no widget are not shown.
			m_SlopeRatingWidgets[i].SetCount(Game.ResortService.Slopes.FindAll(x => x.GameplayData.SelectedRating == m_SlopeRatingWidgets[i].Rating).Count);
		}
	}
	#endregion
}
