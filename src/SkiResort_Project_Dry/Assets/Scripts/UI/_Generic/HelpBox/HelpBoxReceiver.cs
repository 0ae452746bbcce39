/*
 * Shows or hides a linked help box and remembers the last request in m_previousState, so repeated
 * Show or Hide calls do nothing. Awake seeds that flag from the target's current visibility. Show
 * also requires CanBeDisplayed, which subclasses can override.
 */
using Sirenix.OdinInspector;

public class HelpBoxReceiver : SerializedMonoBehaviour
{
    public IHelpBoxLink Link = null;

    private bool m_previousState = true;

    private void Awake()
    {
        m_previousState = IsValid ? Link.GetTarget().gameObject.activeInHierarchy : false;
    }

    public void Show()
    {
        if (m_previousState)
        {
            return;
        }

        // The flag is set even when the box cannot be displayed, so a later Show is ignored until
        // Hide runs.
        m_previousState = true;

        if (IsValid && CanBeDisplayed)
        {
            Link.GetTarget().Show();
        }
    }

    public void Hide()
    {
        if (!m_previousState)
        {
            return;
        }

        m_previousState = false;

        if (IsValid)
        {
            Link.GetTarget().Hide();
        }
    }

    private bool IsValid => Link != null && Link.GetTarget() != null;
    protected virtual bool CanBeDisplayed => true;
}
