/*
 * A toggle row for one map layer. A click flips the FlatToggle, plays a click sound, then reports
 * the layer type and new state to OnStateChangedCallback, which the owner of the row assigns.
 * Inflate resets the row to off without calling back.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

public class LayerEntryWidget : MonoBehaviour, IPointerClickHandler
{
    #region SerializedFilds

    [SerializeField]
    private FlatToggle m_Toggle;
    [SerializeField]
    private ELayerType m_Type = ELayerType.AttendanceLayer;

    #endregion

    #region Privates

    internal Action<ELayerType, bool> OnStateChangedCallback;

    #endregion

    #region Properties

    internal ELayerType Type => m_Type;

    #endregion

    public void Inflate()
    {
        SetState(false);
    }

    public void SetState(bool a_state)
    {
        m_Toggle.State = a_state;
    }

    #region Events
    
    public void OnPointerClick()
    {
        SetState(!m_Toggle.State);
        Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_ButtonE_Alt);
        // This runs after the toggle has flipped, so it reports the new state.
        OnStateChangedCallback?.Invoke(m_Type, m_Toggle.State);
    }

    #endregion

    /// <summary>
    /// Unity's pointer handler forwards here to the parameterless overload.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) { OnPointerClick(); }
}
