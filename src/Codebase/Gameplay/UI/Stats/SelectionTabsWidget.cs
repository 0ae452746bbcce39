using System;
using System.Collections.Generic;
using UnityEngine;

// A tab bar: one tab selected at a time (the first one at start), its content shown and the others hidden.
public class SelectionTabsWidget : MonoBehaviour
{
    [SerializeField] private List<SelectionTabWidget> m_TabsData = new List<SelectionTabWidget>();

    private SelectionTabWidget m_selected;

    public List<SelectionTabWidget> TabsData { get { return m_TabsData; } }

    public event Action<SelectionTabWidget> OnTabSelectedCallback;

    private void Awake()
    {
        foreach (SelectionTabWidget tab in m_TabsData)
        {
            tab.OnClickCallback = SetTabSelected;
        }
    }

    private void Start()
    {
        if (m_selected == null && m_TabsData.Count > 0)
        {
            SetTabSelected(m_TabsData[0]);
        }
    }

    public void SetTabSelected(SelectionTabWidget a_tab)
    {
        m_selected = a_tab;
        foreach (SelectionTabWidget tab in m_TabsData)
        {
            tab.SetSelected(tab == a_tab);
        }
        OnTabSelectedCallback?.Invoke(a_tab);
    }
}
