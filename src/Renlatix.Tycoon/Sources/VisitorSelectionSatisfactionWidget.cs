/*
 * Shows a satisfaction percentage and the icon of the satisfaction range that covers it, rewriting
 * both only when the value changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VisitorSelectionSatisfactionWidget : SelectionLineNameValuesWidget
{
    // in percent
    float m_previousSatisfaction = -1;

    [SerializeField]
    Image m_Icon;

    [SerializeField]
    TextMeshProUGUI m_Percent;

    public void Inflate(float a_value = 0)
    {
        SetValue(a_value);
    }

    public void SetValue(float a_value)
    {
        if (a_value != m_previousSatisfaction)
        {
            m_previousSatisfaction = a_value;
            m_Icon.sprite = Game.Data.SatisfactionRange.GetDescription(m_previousSatisfaction).thumbnail;
            m_Percent.text = string.Format("{0:0}%", m_previousSatisfaction);
        }
    }
}
