/*
 * Base class for UI screens. Show and Hide switch Target on or off and raise OnScreenShown and
 * OnScreenHide. When isControlActive is false, they also turn the input manager's controls off
 * while the screen is shown. Init runs once, from Awake or Show, whichever comes first. Awake also
 * fetches the key combiner for the shortcut input. ReceiveMessage splits a '|'-separated string
 * for subclasses to handle in GetMessage.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

public abstract class Screen : SerializedMonoBehaviour
{
    // Public
    public bool isModal;
    /// <summary>
    /// False means game controls are switched off on Show and switched back on on Hide.
    /// </summary>
    public bool isControlActive;
    public EInputType shortcut;

    internal Action<Screen> OnScreenShown;
    internal Action<Screen> OnScreenHide;

    // Protected
    protected virtual GameObject Target { get { return gameObject; } }

    // Internal
    private InputKeyCombiner m_Toggle;
    /// <summary>
    /// Guards Init so that a Show before Awake and Awake itself do not both run it.
    /// </summary>
    private bool _isInit;

    // Internal
    internal bool IsShown { get { return Target.activeInHierarchy; } }

    // Visibility
    public virtual void Show()
    {
        // Show may come before Awake, for example on an inactive object, so Init is ensured here
        // first.
        InitCall();

        if(!isControlActive)
        {
            SetControlsActive(false);
        }

        // Events fire after the target is active, so listeners see IsShown as true.
        Target.SetActive(true);

        if(OnScreenShown != null)
        {
            OnScreenShown(this);
        }
    }
    public virtual void Hide()
    {
        if(!isControlActive)
        {
            SetControlsActive(true);
        }

        Target.SetActive(false);

        if(OnScreenHide != null)
        {
            OnScreenHide(this);
        }
    }

    public void ReceiveMessage(string a_msg)
    {
        if(string.IsNullOrEmpty(a_msg))
        {
            return;
        }

        // "open|3" gives {"open", "3"}, and "a||b" gives {"a", "", "b"}, empty parts included.
        string[] msgs = a_msg.Split('|');

        if(msgs.Length == 0)
        {
            return;
        }

        GetMessage(msgs);
    }
    /// <summary>
    /// Override to handle messages; the base does nothing.
    /// </summary>
    protected virtual void GetMessage(string[] a_messages)
    {

    }

    // Init
    private void Awake()
    {
        InitCall();

        //Init input
        if(shortcut != EInputType.None)
        {
            // No key combiner is fetched when shortcut is EInputType.None.
            m_Toggle = Core.InputManager.GetKeyControls(shortcut);
        }
    }
    private void InitCall()
    {
        if(!_isInit)
        {
            _isInit = true;
            Init();
        }
    }
    protected virtual void Init()
    {

    }

    public void Togle()
    {
        // Uses activeInHierarchy, so a target under an inactive parent counts as hidden and Togle
        // calls Show.
        if(Target.activeInHierarchy)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    /// <summary>
    /// Make controls of the mod active or not
    /// </summary>
    /// <param name="a_isActive">Active</param>
    private void SetControlsActive(bool a_isActive)
    {
        // No input manager means the screen still shows or hides, just without touching controls.
        if(Core.InputManager == null)
        {
            return;
        }
        Core.InputManager.SetControlsActive(a_isActive);
    }
}
