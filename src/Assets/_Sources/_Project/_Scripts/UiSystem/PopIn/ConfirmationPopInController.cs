/*
 * A two-choice pop-in that maps base choice indices onto decline and confirm callbacks, with
 * optional translated body text. Inflate stores both callbacks and then registers its own
 * OnChoiceChoosen as the base int callback.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class ConfirmationPopInController : ChoicePopInController
{
    // Serialization
    [SerializeField]
    private TextMeshProUGUI m_BodyText = null;

    // Private
    private System.Action m_OnConfirm;
    private System.Action m_OnDecline;

    // Custom Methods
    public virtual void Inflate(System.Action a_OnConfirm, System.Action a_OnDecline, string a_bodyValue = "")
    {
        m_OnConfirm = a_OnConfirm;
        m_OnDecline = a_OnDecline;
        // The method group matches the base Inflate(Action<int>) overload, so this routes every
        // ChooseChoice index through OnChoiceChoosen below.
        Inflate(OnChoiceChoosen);

        // With a null or empty body key, the text already set on m_BodyText is left untouched.
        if(!string.IsNullOrEmpty(a_bodyValue))
        {
            m_BodyText.text = LocalizationUtils.GetTranslation(a_bodyValue);
        }
    }

    // Events
    private void OnChoiceChoosen(int a_choiceIndex)
    {
        // Index 0 declines and index 1 confirms; any other index calls neither callback.
        if(a_choiceIndex == 0)
        {
            if(m_OnDecline != null)
            {
                m_OnDecline();
            }
        }
        if(a_choiceIndex == 1)
        {
            if(m_OnConfirm != null)
            {
                m_OnConfirm();
            }
        }
    }
}
