/*
 * A stats tab that lists every building whose script is a VisitorNeedBuildingScript, and shows the
 * number of such buildings plus their summed capacity. Build destroys and recreates the rows, then
 * recomputes both totals. It runs on Init, on each localization event, on every Show, and on each
 * OnBuildingsChanged event, which is listened to only between Show and Hide.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;
using DORBEDEX.Unity;

public class ScreenServicesWindow : StatsWindow
{
    [Header("Global")]
    [SerializeField] private TextMeshProUGUI m_SumCountText;
    [SerializeField] private TextMeshProUGUI m_CapacityCountText;

    [Header("Profiles")]
    [SerializeField] private StatsServicesServiceWidget m_LineWidgetModel;
    [SerializeField] private Transform m_LineWidgetsRoot;

    /// <summary>
    /// This is set only in Build, where it defaults to the first row.
    /// </summary>
    private StatsServicesServiceWidget m_previousWidgetSelected = null;
    private List<StatsServicesServiceWidget> m_widgets = new List<StatsServicesServiceWidget>();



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
        // Children are destroyed in reverse so the indices stay valid. They are removed
        // immediately so the new rows are the only children.
        for (int i = m_LineWidgetsRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_LineWidgetsRoot.GetChild(i).gameObject);
        }

        m_widgets.Clear();
        foreach (BuildingController building in Game.BuildingService.Buildings)
        {
            if ((building.Script is VisitorNeedBuildingScript) == false)
            {
                continue;
            }
            StatsServicesServiceWidget instanceWidget = Instantiate(m_LineWidgetModel, m_LineWidgetsRoot);
            instanceWidget.Inflate(building.Script as VisitorNeedBuildingScript);
            m_widgets.Add(instanceWidget);
        }

        // A widget destroyed by an earlier rebuild compares equal to null through Unity's ==, so
        // each rebuild selects the new first row.
        if (m_previousWidgetSelected == null && m_widgets.Count > 0)
        {
            m_previousWidgetSelected = m_widgets[0];
        }

        UpdateBuildingsCount();
    }

    private void UpdateBuildingsCount()
	{
        int capacity = 0;
        int services = 0;

        foreach (BuildingController building in Game.BuildingService.Buildings)
        {
            if ((building.Script is VisitorNeedBuildingScript) == true)
            {
                // A building with null RuntimeData still counts as a service but adds no capacity.
                if((building.Script as VisitorNeedBuildingScript).RuntimeData != null)
				{
                    // Capacity is rounded per building before summing. Two buildings of 10.4 give
                    // 10 + 10 = 20, not 21.
                    capacity += Mathf.RoundToInt((building.Script as VisitorNeedBuildingScript).RuntimeData.Capacity);
                }
                services++;
            }
        }
        m_SumCountText.text = String.Format("{0:0}", (services));
        m_CapacityCountText.text = String.Format("{0:0}", capacity);
    }

    protected override void Show()
    {
        base.Show();
        // This is paired with the removal in Hide. Build then refreshes anything that changed
        // while the tab was hidden.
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
