using UnityEngine;

// A selection line with a gauge between a minimum and a maximum.
public class SelectionLineGaugeWidget : SelectionLineNameValuesWidget
{
    [SerializeField] private SelectionGaugeWidget m_Gauge;

    public SelectionGaugeWidget Gauge { get { return m_Gauge; } }

    /// <summary>
    /// Sets the range, then the first value through the virtual SetValue, so subclasses see that
    /// first value too.
    /// </summary>
    public virtual void Inflate(float a_min, float a_max, float a_value)
    {
        m_Gauge.Inflate(true, a_min, a_max);
        SetValue(a_value);
    }

    public virtual void SetValue(float a_value)
    {
        m_Gauge.UpdateValue(a_value);
    }
}
