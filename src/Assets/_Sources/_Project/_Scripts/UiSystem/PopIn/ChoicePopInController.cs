/// <summary>
/// Base pop-in screen that stores one int callback in Inflate and passes any index given to
/// ChooseChoice to it; with no callback stored, ChooseChoice does nothing.
/// </summary>
public class ChoicePopInController : Screen
{
    // Private
    private System.Action<int> m_OnChoiceChoosen;

    // Custom Methods
    public virtual void Inflate(System.Action<int> a_onChoiceChoosen)
    {
        m_OnChoiceChoosen = a_onChoiceChoosen;
    }

    public void ChooseChoice(int a_index)
    {
        if (m_OnChoiceChoosen != null)
        {
            m_OnChoiceChoosen(a_index);
        }
    }
}
