/*
 * Holds one need's satisfaction value with its need type and name, clamping SetValue and Modify
 * results to 0–100. A Type of 0, as in a default or Invalid gauge, marks an empty slot.
 */
using UnityEngine;


public struct VisitorSatisfactionGauge
{
    public const float MaxValue = 100f;

    private float m_value;

    public float Value => m_value;
    public EVisitorNeed Type { get; private set; }

    public string Name { get; private set; }


    public VisitorSatisfactionGauge(EVisitorNeed a_type, string a_name, float a_startValue)
    {
        Type = a_type;
        Name = a_name;
        m_value = a_startValue;
    }

    public void SetValue(float value)
    {
        m_value = Mathf.Clamp(value, 0f, MaxValue);
    }
    /// <summary>
    /// A NaN amount is ignored so it cannot turn the stored value into NaN.
    /// </summary>
    public void Modify(float amount)
    {
        if(float.IsNaN(amount)) return;
        m_value = Mathf.Clamp(m_value + amount, 0f, MaxValue);
    }

    /// <summary>
    /// Copies the value and name but keeps this gauge's Type. It returns a copy of the result,
    /// since the struct is returned by value.
    /// </summary>
    public VisitorSatisfactionGauge Copy(VisitorSatisfactionGauge a_reference)
    {
        m_value = a_reference.Value;
        Name = a_reference.Name;
        return this;
    }

    public bool IsValid => Type > 0;

    public static VisitorSatisfactionGauge Invalid()
    {
        VisitorSatisfactionGauge gauge = new();
        gauge.Type = 0;
        return gauge;
    }
}
