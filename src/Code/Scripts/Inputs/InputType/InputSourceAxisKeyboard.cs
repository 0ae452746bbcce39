/*
 * A held key reports +1 or −1 times m_scale, else 0; e.g. m_isPositive false with a scale of 0.5
 * gives −0.5.
 */
using UnityEngine;

public class InputSourceAxisKeyboard : InputSourceAxis
{
    [SerializeField] public KeyCode m_keyCode = KeyCode.A;
    [SerializeField] public bool m_isPositive = true;
    [SerializeField] public float m_scale = 1;

    protected override float ValueNormalized()
    {
        return (Input.GetKey(m_keyCode) ? (m_isPositive ? 1.0f : -1.0f) : 0) * m_scale;
    }

}
