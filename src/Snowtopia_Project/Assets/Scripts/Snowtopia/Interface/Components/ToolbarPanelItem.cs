using System;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;


/// <summary>
/// Component to manage the display of the toolbar item
/// </summary>
public class ToolbarPanelItem : UiMonoBehaviour
{
    /// <summary>
    /// Item in a toolbar panel, shown as selected through the animator's "Selected" bool.
    /// </summary>
    [SerializeField,TitleGroup("References")] Button m_Button = null;

    [SerializeField] Animator m_Animator = null;

    internal IInterfaceTool Tool = null;

    public event Action<ToolbarPanelItem> OnActivate;

    public bool State { get; private set; }

    /// <summary>
    /// Initialization
    /// </summary>
    private void Awake()
    {
        // Keeps the "Selected" state while disabled, so a selected item still looks selected when
        // re-enabled.
        m_Animator.keepAnimatorControllerStateOnDisable = true;

        // Remove existing listeners first so OnButton is the only click handler.
        m_Button.onClick.RemoveAllListeners();
        m_Button.onClick.AddListener(OnButton);
    }

    /// <summary>
    /// Activate / Select or the button
    /// </summary>
    public void Activate()
    {
        // Activate plays a sound and raises OnActivate; Deactivate does neither.
        m_Animator.SetBool("Selected", true);
        State = true;
        Game.AudioQueriesService.PlayOneShot("event:/GUI_Button_Click_TypeA");

        if (OnActivate != null)
            OnActivate(this);
    }

    /// <summary>
    /// Deactivate / Unselect or the button
    /// </summary>
    public void Deactivate()
    {
        m_Animator.SetBool("Selected", false);

        State = false;
    }

    /// <summary>
    /// Function called when the mouse click on the true UI button
    /// </summary>
    private void OnButton()
    {
        // Clicking toggles the item between Activate and Deactivate.
        if (!State)
        {
            Activate();
        }
        else if (State)
        {
            Deactivate();
        }
    }
}
