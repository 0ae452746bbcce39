using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A gauge bar between a minimum and a maximum. With AutoDisplay its text shows the filled percentage, otherwise
// the text given by SetTextValue.
public class SelectionGaugeWidget : MonoBehaviour
{
    [SerializeField] private Image m_FillImage;
    [SerializeField] private TextMeshProUGUI m_ValueText;

    private float m_min;
    private float m_max = 100f;
    private float m_value;

    public bool AutoDisplay { get; set; } = true;

    public void Inflate(bool a_autoDisplay, float a_min, float a_max)
    {
        AutoDisplay = a_autoDisplay;
        m_min = a_min;
        m_max = a_max;
        UpdateValue(m_value);
    }

    public void UpdateValue(float a_value)
    {
        m_value = a_value;
        float ratio = m_max > m_min ? Mathf.Clamp01((a_value - m_min) / (m_max - m_min)) : 0f;
        m_FillImage.fillAmount = ratio;
        if (AutoDisplay)
        {
            SetTextValue(string.Format("{0:0}%", ratio * 100f));
        }
    }

    public void SetTextValue(string a_text)
    {
        m_ValueText.text = a_text;
    }
}
