/*
 * Fills a root transform with one priority widget per lift priority, sorted by value, and reports
 * the chosen value through OnPrioritySelectedCallback. Every child's select callback routes to
 * OnPrioritySelected, which switches on each widget whose priority matches the clicked one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SelectionLiftPrioritiesWidget : MonoBehaviour
{
	[SerializeField]
	private SelectionLiftPriorityWidget m_PriorityModel;

	[SerializeField]
	private Transform m_PrioritiesRoot;

	public System.Action<int> OnPrioritySelectedCallback;

	private List<SelectionLiftPriorityWidget> m_PrioritySelectionWidgets = new List<SelectionLiftPriorityWidget>();

	public void Inflate(List<LiftPriorityData> m_priorities, int a_defaultValue)
	{
		// Walks from the last child down because DestroyImmediate removes each child at once and
		// would otherwise shift the later indices.
		for (int i = m_PrioritiesRoot.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(m_PrioritiesRoot.GetChild(i).gameObject);
		}
		m_PrioritySelectionWidgets.Clear();

		m_priorities = m_priorities.OrderBy(x => x.Data.Value).ToList();

		foreach (LiftPriorityData priority in m_priorities)
		{
			SelectionLiftPriorityWidget widget = Instantiate(m_PriorityModel, m_PrioritiesRoot);
			// A widget starts switched on when its value equals a_defaultValue.
			widget.Inflate(priority, priority.Data.Value == a_defaultValue);
			widget.OnSelectCallback = OnPrioritySelected;
			m_PrioritySelectionWidgets.Add(widget);
		}
	}

	private void OnPrioritySelected(SelectionLiftPriorityWidget a_target)
	{
		foreach (SelectionLiftPriorityWidget widget in m_PrioritySelectionWidgets)
		{
			widget.SetState(widget.Priority == a_target.Priority);
		}
		OnPrioritySelectedCallback?.Invoke(a_target.Priority.Data.Value);
	}
}
