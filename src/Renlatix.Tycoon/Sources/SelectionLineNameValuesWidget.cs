using I2.Loc;
using TMPro;
using UnityEngine;

// A line of the selection panel: its name (a localization key, shown translated) beside the values that the
// derived lines show. The name follows the language.
public class SelectionLineNameValuesWidget : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_NameText;
    [SerializeField] private string m_NameKey = "";

    public void Inflate(string a_nameKey)
    {
        m_NameKey = a_nameKey;
        BuildName();
    }

    private void BuildName()
    {
        if (!string.IsNullOrEmpty(m_NameKey))
        {
            m_NameText.text = LocalizationUtils.GetTranslation(m_NameKey);
        }
    }

    protected virtual void OnEnable()
    {
        BuildName();
        LocalizationManager.OnLocalizeEvent += BuildName;
    }

    protected virtual void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= BuildName;
    }
}
