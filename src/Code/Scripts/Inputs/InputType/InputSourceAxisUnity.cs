/*
 * Reads the Unity input axis whose name is serialized in m_InputName.
 */
using UnityEngine;

public class InputSourceAxisUnity : InputSourceAxis
{
    [SerializeField] private string m_InputName = "";

    protected override float ValueNormalized()
    {
        return Input.GetAxis(m_InputName);
    }
}
