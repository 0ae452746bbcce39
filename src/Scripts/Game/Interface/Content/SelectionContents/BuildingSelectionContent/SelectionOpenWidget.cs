using TMPro;
using UnityEngine;

// The open/closed status of a selected building, lift or slope; when closed it shows the reason (a localization
// key) or the plain "closed".
public class SelectionOpenWidget : MonoBehaviour
{
    [SerializeField] private GameObject m_OpenState;
    [SerializeField] private GameObject m_ClosedState;
    [SerializeField] private TextMeshProUGUI m_StatusText;

    public void Inflate(bool a_isOpen)
    {
        SetStatus(a_isOpen, "");
    }

    public void SetStatus(bool a_isOpen, string a_closedReasonKey)
    {
        // Exactly one of the two state objects is active.
        m_OpenState.SetActive(a_isOpen);
        m_ClosedState.SetActive(!a_isOpen);
        // Open always shows COMMON_OPEN and ignores the reason; closed with a null or empty reason
        // falls back to COMMON_CLOSE.
        string key = a_isOpen ? "COMMON_OPEN" : string.IsNullOrEmpty(a_closedReasonKey) ? "COMMON_CLOSE" : a_closedReasonKey;
        m_StatusText.text = LocalizationUtils.GetTranslation(key);
    }
}
