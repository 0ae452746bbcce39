/*
 * Shows one construction priority's icon beside a toggle and reports the widget to
 * OnSelectCallback when the toggle turns on; Inflate must run first to bind the priority and
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SelectionConstructingPriorityWidget : MonoBehaviour
{
    [SerializeField]
    SelectionToggleWidget m_Toggle;
    [SerializeField]
    Image m_ValueImage;                

    
    public ConstructionPriorityData Priority { get; private set; }
    public Action<SelectionConstructingPriorityWidget> OnSelectCallback;
    

    public void Inflate(ConstructionPriorityData a_priority, bool a_state = false)
    {
        Priority = a_priority;
        m_ValueImage.sprite = Priority.Data.Icon;
        m_Toggle.Inflate(a_state);
        // Switching off is undone with SetState(true), so a selected entry stays selected until
        // other code changes it.
        m_Toggle.OnStateChangedCallback = (value) => { if (value) { OnSelectCallback?.Invoke(this); } else { SetState(true); } };
    }

    public void SetState(bool a_isCurrent)
    {
        m_Toggle.SetState(a_isCurrent);
    }    
}
