/*
 * Reports this frame's vertical mouse scroll delta as the axis value.
 */
using UnityEngine;

public class InputSourceAxisScrollWheel : InputSourceAxis
{
    protected override float ValueNormalized()
    {
        return Input.mouseScrollDelta.y;
    }
}
