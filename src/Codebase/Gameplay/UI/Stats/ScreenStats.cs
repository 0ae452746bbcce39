/*
 * A tabbed stats screen. Init maps each tab's StatsWindow runtime type to the tab itself.
 * GetMessage then turns a "t:<name>" message into a tab selection through that map. GetWindow
 * finds a window component among the children, including inactive ones.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class ScreenStats : Screen
{
    [SerializeField]
    private SelectionTabsWidget m_TabsWidget;
    private Dictionary<Type, SelectionTabWidget> m_windows = new Dictionary<Type, SelectionTabWidget>();

    protected override void Init()
    {
        base.Init();

        for (int i = 0; i < m_TabsWidget.TabsData.Count; i++)
        {
            // Each tab target must carry a StatsWindow component. Dictionary.Add throws if two
            // tabs share the same window type.
            m_windows.Add(m_TabsWidget.TabsData[i].Target.GetComponent<StatsWindow>().GetType(), m_TabsWidget.TabsData[i]);
        }
    }

    protected override void GetMessage(string[] a_messages)
    {
        // The check only looks at the first message and requires the array to have one. The "t:"
        // test matches anywhere in the string, and the text after the first ':' is used as the tab
        // name.
        if (a_messages[0].Contains("t:") == true)
        {
            string[] temp = a_messages[0].Split(':');
            // Example: "t:lifts" splits into "t" and "lifts", which selects the tab of
            // ScreenLiftsWindow. An unknown name returns null and leaves the selection unchanged.
            SelectionTabWidget window = this.GetTypeAsked(temp[1]);
            if (window != null)
            {
                m_TabsWidget.SetTabSelected(window);
            }
        }
        
    }

    private SelectionTabWidget GetTypeAsked(string a_type)
    {
        // The indexer throws KeyNotFoundException if a named window type was not registered in
        // Init.
        switch (a_type)
        {

            case "lifts":
                return m_windows[typeof(ScreenLiftsWindow)];
            case "visitors":
                return m_windows[typeof(ScreenVisitorsWindow)];
            case "slopes":
                return m_windows[typeof(ScreenSlopesWindow)];
            case "services":
                return m_windows[typeof(ScreenServicesWindow)];
            case "maintenances":
                return m_windows[typeof(ScreenMaintenancesWindow)];
            case "researches":
                return m_windows[typeof(ScreenResearches)];
            case "resort":
                return m_windows[typeof(ScreenUnlockProfilesController)];
            default:
                return null;

        }
    }

	/// <summary>
	/// Passing true to GetComponentInChildren includes inactive children, so windows on hidden tabs
	/// are found too.
	/// </summary>
	internal T GetWindow<T>()  where T: StatsWindow
	{
        return GetComponentInChildren<T>(true);
	}

}
