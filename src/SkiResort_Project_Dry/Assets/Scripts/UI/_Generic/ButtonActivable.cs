/*
 * Keeps a target panel open or closed to match a State flag, setting the animator's "Active" bool
 * and playing a click sound on each change. Update polls every frame and calls the open or close
 * entry point whenever State and the panel's hierarchy activity disagree. Because of this, setting
 * State from elsewhere is enough to open or close the panel. Subclasses can override Activate and
 * Deactivate, while the public entry points add the sound.
 */
using Sirenix.OdinInspector;

using UnityEngine;

public class ButtonActivable : MonoBehaviour
{
    #region Parameters

    [TitleGroup("Parameters")]
    public Animator m_Animator;

    #endregion

    #region Target

    [TitleGroup("Target")]
    public GameObject m_panel;
    public GameObject Panel => m_panel;

    #endregion

    #region State

    [TitleGroup("State")]
    [ShowInInspector]
    public bool State { get; set; }

    #endregion

    private void Update()
    {
        if (Panel == null)
        {
            enabled = false;
        }

        // Comparing against activeInHierarchy means a panel switched directly elsewhere is pushed
        // back to match State.
        if (State && !Panel.activeInHierarchy)
        {
            OnActivate();
        }
        else if (!State && Panel.activeInHierarchy)
        {
            OnDeactivate();
        }
    }

    #region Active Management

    /// <summary>Triggers activation.</summary>
    protected virtual void Activate()
    {
        State = true;

        m_Animator.SetBool("Active", State);

        if(Panel != null)
        {
            Panel.SetActive(State);
        }
    }

    /// <summary>Triggers deactivation.</summary>
    protected virtual void Deactivate()
    {
        State = false;

        m_Animator.SetBool("Active", State);

        if (Panel != null)
        {
            Panel.SetActive(State);
        }
    }

    /// <summary>Public non-virtual entry point for activation</summary>
    public void OnActivate()
    {
        this.Activate();
        // The sound plays after Activate returns, so any override runs first.
        Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_ButtonB);
    }

    /// <summary>Public non-virtual entry point for deactivation</summary>
    public void OnDeactivate()
    {
        this.Deactivate();
        Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_ButtonB_Alt);
    }

    /// <summary>Toogle activation state</summary>
    public void OnToogle()
    {
        // False opens and true closes; when reached, the else-if condition is always true.
        if (!State)
        {
            OnActivate();
        }
        else if (State)
        {
            OnDeactivate();
        }
    }

    #endregion
}
