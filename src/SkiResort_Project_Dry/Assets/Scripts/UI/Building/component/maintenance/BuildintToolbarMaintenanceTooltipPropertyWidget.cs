/*
 * Shows one name and value row of a maintenance tooltip inside m_Content. Each setter makes the
 * row visible. Inflate therefore calls SetActive last, so a_isActive decides the final visibility.
 * An empty a_name keeps whatever name the row already shows.
 */
using TMPro;
using UnityEngine;

public class BuildintToolbarMaintenanceTooltipPropertyWidget : MonoBehaviour
{
    #region UI

    [SerializeField]
    private GameObject m_Content;
    [SerializeField]
    private TextMeshProUGUI m_NameText;
    [SerializeField]
    private TextMeshProUGUI m_ValueText;

    #endregion

    public void Inflate(bool a_isActive = true, string a_name = "", float a_value = 0)
    {
        if (!string.IsNullOrEmpty(a_name))
        {
            SetName(a_name);
        }
        SetValue(a_value);
        SetActive(a_isActive);
    }
    public void SetName(string a_value)
    {
        m_NameText.text = a_value;
        SetActive(true);
    }

    public void SetValue(float a_value, string a_unit = "")
    {
        // The value keeps up to four decimals with trailing zeros dropped, then a space and the
        // unit. For example, 2.50 with unit "m" gives "2.5 m".
        m_ValueText.text = string.Format("{0:0.####} " + a_unit, a_value);
        SetActive(true);
    }

    public void SetActive(bool a_state)
    {
        m_Content.SetActive(a_state);
    }
}
