/*
 * Tracks whether a visitor has audio focus and writes it as 1 or 0 into the shared per-entity
 * AudioFocus data at the visitor's entity id. Select and deselect events set focus. The prefab
 * hooks re-sync it: focus is raised on instantiation if the visitor is already selected, and
 * dropped on release.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class VisitorAudio                            
{
    private Visitor m_visitor;
    private bool m_hasFocus;
    public bool HasFocus => m_hasFocus;

    public VisitorAudio(Visitor visitor)
    {
        m_visitor = visitor;
        m_visitor.Agent.Selectable.OnSelect += OnSelect;
        m_visitor.Agent.Selectable.OnDeselect += OnDeselect;
    }

    public void OnPrefabInstantiated()
    {
        if (m_visitor.Agent.Selectable.IsSelected)
        {
            SetFocus(true);
        }
    }

    public void OnPrefabReleased()
    {
        SetFocus(false);
    }

    private void OnSelect(ISelectable obj)
    {
        SetFocus(true);
    }

    private void OnDeselect(ISelectable obj)
    {
        SetFocus(false);
    }

    public void SetFocus(bool focus)
    {
        m_hasFocus = focus;
        m_visitor.Agent.DataHandle.Data.AudioFocus[m_visitor.Agent.DataHandle.EntityId] = m_hasFocus ? 1f : 0f;
    }
}
