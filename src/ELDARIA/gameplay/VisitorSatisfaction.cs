/*
 * Holds a satisfaction value that Modify keeps between 0 and 100; the constructor stores its start
 * value unclamped.
 */
using UnityEngine;

public struct VisitorSatisfaction
{
    public const float MaxValue = 100f;

    private float m_value;

    public float Value => m_value;

    public VisitorSatisfaction(float startValue)
    {
        m_value = startValue;
    }

    public void Modify(float amount)
    {
        m_value = Mathf.Clamp(m_value + amount, 0f, MaxValue);
    }
}
