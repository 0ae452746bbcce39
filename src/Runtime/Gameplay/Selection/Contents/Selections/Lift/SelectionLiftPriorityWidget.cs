/*
 * Shows one selectable lift priority as an icon and a toggle that acts like a radio button.
 * Turning the toggle on reports this widget through OnSelectCallback, and turning it off switches
 * it straight back on, so the current choice changes only when another entry is selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SelectionLiftPriorityWidget : MonoBehaviour
{
    [SerializeField]
    private SelectionToggleWidget m_Toggle;
    [SerializeField]
    private Image m_ValueImage;

    public LiftPriorityData Priority {get; private set;}

    public Action<SelectionLiftPriorityWidget> OnSelectCallback;

    public void Inflate (LiftPriorityData a_priority, bool a_state = false)
    {
        Priority = a_priority;

        m_ValueImage.sprite = Priority.Data.Icon;
        
        m_Toggle.Inflate (a_state);
        // Reassigned on every Inflate, so a reused widget keeps only its latest handler.
        m_Toggle.OnStateChangedCallback = (bool value) => 
                                {
                                    if (value)
                                    {
                                        OnSelectCallback?.Invoke(this);
                                    }
                                    else
                                    {
                                        SetState (true);
                                    }
                                };
    }

    public void SetState (bool a_isCurrent)
    {
        m_Toggle.SetState (a_isCurrent);
    }
}
