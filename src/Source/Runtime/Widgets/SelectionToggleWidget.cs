using System;
using UnityEngine;
using UnityEngine.UI;

// An on/off choice of the selection panel (priorities): the player's clicks are reported with the new state
// through OnStateChangedCallback, states set from code are not.
public class SelectionToggleWidget : MonoBehaviour
{
    [SerializeField] private Toggle m_Toggle;

    public Action<bool> OnStateChangedCallback;

    private void Awake()
    {
        m_Toggle.onValueChanged.AddListener(OnValueChanged);
    }

    public void Inflate(bool a_state)
    {
        SetState(a_state);
    }

    public void SetState(bool a_state)
    {
        m_Toggle.SetIsOnWithoutNotify(a_state);
    }

    private void OnValueChanged(bool a_state)
    {
        OnStateChangedCallback?.Invoke(a_state);
    }
}
