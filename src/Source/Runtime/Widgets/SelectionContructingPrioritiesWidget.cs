/*
 * Builds the row of priority toggles and keeps exactly one of them marked when the player picks
 * one. Inflate clears the old children, creates one widget per priority sorted by value, and marks
 * the one whose value equals the default. OnPrioritySelected sets every widget's state so only the
 * picked priority stays on, then reports its value through OnPrioritySelectedCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class SelectionContructingPrioritiesWidget : MonoBehaviour
{
    [SerializeField]
    private SelectionConstructingPriorityWidget m_PriorityModel;
    [SerializeField]
    private Transform m_PrioritiesRoot;

    List<SelectionConstructingPriorityWidget> m_PrioritySelectionWidgets = new List<SelectionConstructingPriorityWidget>();
    public Action<int> OnPrioritySelectedCallback;

    public void Inflate(List<ConstructionPriorityData> m_priorities, int a_defaultValue)
    {
        // Destroy children
        for(int i = m_PrioritiesRoot.childCount - 1; i >= 0; --i)
        {
            // Children are removed from the last index down, so destroying them immediately never
            // shifts the index of one not yet visited.
            DestroyImmediate(m_PrioritiesRoot.GetChild(i).gameObject);
        }

        //Build
        m_PrioritySelectionWidgets.Clear();      
        // Sorting by value fixes the display order; for values 3, 1 and 2 the toggles appear as 1,
        // 2, 3. The caller's list is not reordered, because the parameter is reassigned to a new
        // list.
        m_priorities = m_priorities.OrderBy(x => x.Data.Value).ToList();
        foreach (ConstructionPriorityData priority in m_priorities)
        {
            SelectionConstructingPriorityWidget widget = Instantiate(m_PriorityModel, m_PrioritiesRoot);
            // Only toggles whose value equals the default start on; if no value matches, none is
            // marked until the player picks one.
            widget.Inflate(priority, priority.Data.Value == a_defaultValue);
            widget.OnSelectCallback = OnPrioritySelected;
            m_PrioritySelectionWidgets.Add(widget);
        }
    }

    private void OnPrioritySelected(SelectionConstructingPriorityWidget a_target)
    {
        foreach (SelectionConstructingPriorityWidget widget in m_PrioritySelectionWidgets)
        {
            // Priorities are compared with ==, so the picked widget and any widget whose priority
            // compares equal to it stay on, and all others are turned off.
            widget.SetState(widget.Priority == a_target.Priority);
        }
        OnPrioritySelectedCallback?.Invoke(a_target.Priority.Data.Value);
    }
}
