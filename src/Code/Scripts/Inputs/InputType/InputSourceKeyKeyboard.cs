/*
 * Reads one keyboard key through Unity's Input. With m_keyCode left at KeyCode.None, all three
 * queries return false without calling Input.
 */
using UnityEngine;

public class InputSourceKeyKeyboard : InputSourceKey
{
    [SerializeField] public KeyCode m_keyCode = KeyCode.None;

    protected override bool KeyDown()
    {
        return m_keyCode != KeyCode.None && Input.GetKeyDown(m_keyCode);
    }

    protected override bool KeyUp()
    {
        return m_keyCode != KeyCode.None && Input.GetKeyUp(m_keyCode);
    }

    protected override bool Key()
    {
        return m_keyCode != KeyCode.None && Input.GetKey(m_keyCode);
    }
}
