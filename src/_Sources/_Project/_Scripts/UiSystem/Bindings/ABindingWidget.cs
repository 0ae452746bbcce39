/*
 * Abstract base for widgets that show one input binding. Subclasses fill the display, pick keys
 * and check keys. Build redraws through UpdateDisplay, and it is hooked to
 * LocalizationManager.OnLocalizeEvent between RegisterForEvent and UnregisterForEvent, so text is
 * redrawn on a language change.
 */
using I2.Loc;

public abstract class ABindingWidget : UiMonoBehaviour
{
    // Public
    public System.Action<ABindingWidget> OnBindingClicked;

    /// <summary>
    /// Identifies the binding this widget shows; subclasses set it when inflating.
    /// </summary>
    public InputType m_inputType;

    // Methods
    public abstract void Inflate(InputBinding a_inputBinding);
    public abstract System.Type GetBindingType();
    public abstract void Deselect();
    public abstract void OnKeyChoosen(UnityEngine.KeyCode a_keyCode);
    public abstract bool VerifyKey(UnityEngine.KeyCode a_keyCode);

    public abstract void UpdateDisplay();
    // Methods
    protected override void Build()
    {
        base.Build();

        UpdateDisplay();
    }

    protected override void RegisterForEvent()
    {
        base.RegisterForEvent();

        // Build is added here and removed in UnregisterForEvent; both must stay paired so a
        // destroyed widget is not called back.
        LocalizationManager.OnLocalizeEvent += Build;
    }

    protected override void UnregisterForEvent()
    {
        base.UnregisterForEvent();

        LocalizationManager.OnLocalizeEvent -= Build;
    }
}
