/*
 * Builds a row of priority choices sorted by value and makes them act as a single-choice group.
 * Picking one widget updates every widget's state and reports the picked value through
 * OnPrioritySelectedCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
#nullable enable

public class SelectionSlopePrioritiesWidget : MonoBehaviour
{
    [SerializeField] private SelectionSlopePriorityWidget? m_PriorityModel;
    [SerializeField] private Transform? m_PrioritiesRoot;

    public Action<int>? OnPrioritySelectedCallback;
    
    private List<SelectionSlopePriorityWidget> m_PrioritySelectionWidgets = new();

    public void Inflate(List<SlopePriorityData> m_priorities, int a_defaultValue)
    {
        for (int i = m_PrioritiesRoot.childCount - 1; i >= 0; i--)
        {
            // DestroyImmediate removes the old children before new ones are added, so the root
            // holds only the widgets from this call.
            DestroyImmediate(m_PrioritiesRoot!.GetChild(i).gameObject);
        }

        m_PrioritySelectionWidgets.Clear();

        // OrderBy builds a new list, so the caller's list keeps its order.
        m_priorities = m_priorities.OrderBy(x => x.Data.Value).ToList();
        foreach (SlopePriorityData priority in m_priorities)
        {
            SelectionSlopePriorityWidget widget = Instantiate(m_PriorityModel, m_PrioritiesRoot);
            // Only the choice whose value equals a_defaultValue starts switched on.
            widget.Inflate(priority, priority.Data.Value == a_defaultValue);
            widget.OnSelectCallback = OnPrioritySelected;
            m_PrioritySelectionWidgets.Add(widget);
        }
    }

    private void OnPrioritySelected(SelectionSlopePriorityWidget a_target)
    {
        foreach (SelectionSlopePriorityWidget widget in m_PrioritySelectionWidgets)
        {
            // Only the widget whose Priority equals the picked one stays on; all the others are
            // switched off.
            widget.SetState(widget.Priority == a_target.Priority);
        }

        OnPrioritySelectedCallback?.Invoke(a_target.Priority.Data.Value);
    }
}
