/*
 * A stats tab that lists every lift in the resort as a row and shows one count widget for each
 * lift type. Build destroys and recreates all rows and count widgets. It runs on Init, on each
 * localization event, on every Show, and on each OnBuildingsChanged event. The building listener
 * is added in Show and removed in Hide, so rebuilds from building changes happen only while the
 * tab is shown.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;

public class ScreenLiftsWindow : StatsWindow
{
    [Header("Global")]
    [SerializeField] private StatsLiftsTypeCountWidget m_LiftsTypeCountModel;
    [SerializeField] private Transform m_LiftsTypeCountsRoot;
    [SerializeField] private TextMeshProUGUI m_LiftsCountText;

    [Header("Profiles")]
    [SerializeField] private StatsLiftsLiftWidget m_LiftLineWidgetModel;
    [SerializeField] private Transform m_LifLineWidgetsRoot;

    /// <summary>
    /// This is set only in Build, where it defaults to the first row.
    /// </summary>
    private StatsLiftsLiftWidget m_previousWidgetSelected = null;
    private List<StatsLiftsLiftWidget> m_widgets = new List<StatsLiftsLiftWidget>();



    protected override void Init()
    {
        base.Init();

        Build();

        I2.Loc.LocalizationManager.OnLocalizeEvent += Build;
    }

    private void OnDestroy()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= Build;
    }

    private void Build()
    {
        // Destroying in reverse keeps the indices of the remaining children valid.
        // DestroyImmediate removes them before the new rows are added.
        for (int i = m_LifLineWidgetsRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_LifLineWidgetsRoot.GetChild(i).gameObject);
        }

        m_widgets.Clear();
        foreach (Lift lift in Game.ResortService.Lifts)
        {
            StatsLiftsLiftWidget instanceWidget = Instantiate(m_LiftLineWidgetModel, m_LifLineWidgetsRoot);
            instanceWidget.Inflate(lift);
            m_widgets.Add(instanceWidget);
        }

        // The rows are destroyed on every rebuild. A stored destroyed widget then compares equal
        // to null through Unity's overloaded ==, so each rebuild selects the new first row when
        // any lift exists.
        if (m_previousWidgetSelected == null && m_widgets.Count > 0)
        {
            m_previousWidgetSelected = m_widgets[0];
        }

        // The "{0:0}" format prints the total as a whole number, for example "7".
        m_LiftsCountText.text = String.Format("{0:0}", Game.ResortService.Lifts.Count);
        for (int i = m_LiftsTypeCountsRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_LiftsTypeCountsRoot.GetChild(i).gameObject);
        }
        // One count widget is created per ELiftType value, skipping None. Each widget refreshes
        // its own number in Update.
        foreach(ELiftType type in Enum.GetValues(typeof(ELiftType)))
		{
            if(type == ELiftType.None)
			{
                continue;
			}
            StatsLiftsTypeCountWidget instanceWidget = Instantiate(m_LiftsTypeCountModel, m_LiftsTypeCountsRoot);
            instanceWidget.Inflate(type);
        }
    }

    protected override void Show()
    {
        base.Show();
        // This is paired with the removal in Hide. Build then refreshes the list, since buildings
        // may have changed while the tab was hidden.
        Game.BuildingService.OnBuildingsChanged += OnBuildingChanged;
        Build();
    }

    protected override void Hide()
    {
        base.Hide();
        Game.BuildingService.OnBuildingsChanged -= OnBuildingChanged;
    }

    private void OnBuildingChanged()
    {
        Build();
    }

}
