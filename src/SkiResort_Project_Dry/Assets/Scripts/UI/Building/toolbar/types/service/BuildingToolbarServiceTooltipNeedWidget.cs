/*
 * Shows one visitor need in the service tooltip as its localized name and a value colored by
 * ValueFormater. Inflate sets both, while SetName and SetValue can refresh either one alone.
 */
using TMPro;

using UnityEngine;

public class BuildingToolbarServiceTooltipNeedWidget : MonoBehaviour
{
    #region UI

    [SerializeField]
    private TextMeshProUGUI m_NameText;
    [SerializeField]
    private TextMeshProUGUI m_ValueText;

    #endregion

    public void Inflate(EVisitorNeed a_type, float a_value = 0)
    {
        SetName(a_type);
        SetValue(a_value);
    }

    public void SetName(EVisitorNeed a_type)
    {
        m_NameText.text = LocalizationUtils.GetTranslation(VisitorNeedsUtils.GetNeedNameKey(a_type));
    }

    public void SetValue(float a_value)
    {
        m_ValueText.text = ValueFormater.FormatWithColor(a_value);
    }
}
