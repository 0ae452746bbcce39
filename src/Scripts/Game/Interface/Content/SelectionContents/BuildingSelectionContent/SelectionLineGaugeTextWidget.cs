using TMPro;
using UnityEngine;

// A gauge line that also writes its value out of the maximum ("12/40").
public class SelectionLineGaugeTextWidget : SelectionLineGaugeWidget
{
    [SerializeField] private TextMeshProUGUI m_ValueText;

    private float m_max;

    public override void Inflate(float a_min, float a_max, float a_value)
    {
        // Stored before base.Inflate, which calls SetValue, and SetValue needs m_max for the text.
        m_max = a_max;
        base.Inflate(a_min, a_max, a_value);
    }

    public override void SetValue(float a_value)
    {
        base.SetValue(a_value);
        // No decimals: 12.6 out of 40 reads "13/40".
        m_ValueText.text = string.Format("{0:0}/{1:0}", a_value, m_max);
    }
}
