using TMPro;
using UnityEngine;

// A selection line showing a text value (a localization key or an already formatted text); the name given to
// Inflate (key or text) replaces the line's own when it is not empty.
public class SelectionLineTextWidget : SelectionLineNameValuesWidget
{
    [SerializeField] private TextMeshProUGUI m_ValueText;

    public void Inflate(string a_valueKey, string a_nameKey = "")
    {
        if (!string.IsNullOrEmpty(a_nameKey))
        {
            base.Inflate(a_nameKey);
        }
        SetValueKey(a_valueKey);
    }

    public void SetValueKey(string a_valueKey)
    {
        // Already formatted values also go through translation, relying on an unknown key coming
        // back as itself.
        m_ValueText.text = LocalizationUtils.GetTranslation(a_valueKey);
    }
}
