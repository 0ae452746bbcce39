/*
 * A stats tab that lists every building whose script is an AWorkAgentBuildingScript, and shows
 * counts for four specific building script types. Build destroys and recreates the rows, then
 * recounts. It runs on Init, on each localization event, on every Show, and on each
 * OnBuildingsChanged event, which is listened to only between Show and Hide.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;
using DORBEDEX.Unity;

public class ScreenMaintenancesWindow : StatsWindow
{
    [Header("Global")]
    [SerializeField] private TextMeshProUGUI m_WharehousesCountText;
    [SerializeField] private TextMeshProUGUI m_WorkshopCountText;
    [SerializeField] private TextMeshProUGUI m_HutCountText;
    [SerializeField] private TextMeshProUGUI m_LodgeCountText;

    [Header("Profiles")]
    [SerializeField] private StatsMaintenancesMaintenanceWidget m_LineWidgetModel;
    [SerializeField] private Transform m_LineWidgetsRoot;

    /// <summary>
    /// This is set only in Build, where it defaults to the first row.
    /// </summary>
    private StatsMaintenancesMaintenanceWidget m_previousWidgetSelected = null;
    private List<StatsMaintenancesMaintenanceWidget> m_widgets = new List<StatsMaintenancesMaintenanceWidget>();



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
            // Buildings whose script is not a work-agent script get no row.
            if((building.Script is AWorkAgentBuildingScript) == false)
            {
                continue;
            }
            StatsMaintenancesMaintenanceWidget instanceWidget = Instantiate(m_LineWidgetModel, m_LineWidgetsRoot);
            instanceWidget.Inflate(building.Script as AWorkAgentBuildingScript);
            m_widgets.Add(instanceWidget);
        }

        // The destroyed widget from an earlier rebuild compares equal to null through Unity's ==,
        // so each rebuild selects the new first row.
        if (m_previousWidgetSelected == null && m_widgets.Count > 0)
        {
            m_previousWidgetSelected = m_widgets[0];
        }

        UpdateBuildingsCount();
    }

    private void UpdateBuildingsCount()
	{
        // The counts are keyed by the script's exact runtime type. A script subclass is counted
        // under its own type, not under a base type.
        Dictionary<Type, int> countByType = new Dictionary<Type, int>();
        foreach (BuildingController building in Game.BuildingService.Buildings)
        {
            if ((building.Script is AWorkAgentBuildingScript) == false)
            {
                continue;
            }
            // A type gets an entry the first time it is seen, then each further building
            // increments it.
            if(countByType.ContainsKey(building.Script.GetType()) == false)
			{
                countByType.Add(building.Script.GetType(), 0);
            }
            countByType[building.Script.GetType()]++;
        }

        // A type with no buildings shows 0. Example: two SkipatrolHutScript buildings and one
        // MechanicWorkshopScript give hut "2", workshop "1", and "0" for warehouses and lodges.
        // Counts for other work-agent script types are gathered but never displayed.
        m_WharehousesCountText.text = String.Format("{0:0}", countByType.ContainsKey(typeof(SnowgroomerWharehouseScript)) ? countByType[typeof(SnowgroomerWharehouseScript)] : 0);
        m_HutCountText.text = String.Format("{0:0}", countByType.ContainsKey(typeof(SkipatrolHutScript)) ? countByType[typeof(SkipatrolHutScript)] : 0);
        m_LodgeCountText.text = String.Format("{0:0}", countByType.ContainsKey(typeof(ConstructorLodgeScript)) ? countByType[typeof(ConstructorLodgeScript)] : 0);
        m_WorkshopCountText.text = String.Format("{0:0}", countByType.ContainsKey(typeof(MechanicWorkshopScript)) ? countByType[typeof(MechanicWorkshopScript)] : 0);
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
