/*
 * Shows one priority icon on a selection toggle and reports itself to the owning list when
 * switched on. A switch-off is pushed back to on, so clicking the active choice can't clear it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
#nullable enable

public class SelectionSlopePriorityWidget : MonoBehaviour
{
    public SlopePriorityData Priority { get; private set; }
    [SerializeField] private SelectionToggleWidget? m_Toggle;
    [SerializeField] private Image? m_ValueImage;

    public Action<SelectionSlopePriorityWidget>? OnSelectCallback;

    public void Inflate(SlopePriorityData a_priority, bool a_state = false)
    {
        Priority = a_priority;
        m_ValueImage.sprite = Priority.Data.Icon;
        m_Toggle.Inflate(a_state);
        m_Toggle.OnStateChangedCallback = (value) =>
        {
            if (value)
            {
                OnSelectCallback?.Invoke(this);
            }
            else
            {
                // A false state is reversed here instead of being reported.
                SetState(true);
            }
        };
    }

    public void SetState(bool a_isCurrent)
    {
        m_Toggle.SetState(a_isCurrent);
    }
}
