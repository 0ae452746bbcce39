/*
 * Reads a Unity input axis whose name is built from the chosen stick and orientation; e.g. Left
 * and Vertical give "Joystick - Left - Vertical". That axis has to be defined in Unity's input
 * settings, because Input.GetAxis throws for unknown names.
 */
using UnityEngine;

public class InputSourceAxisJoystick : InputSourceAxis
{
    [SerializeField] public EInputSourceAxisJoystickStick Stick;
    [SerializeField] public EInputSourceAxisGamepadOrientation Orientation;

    protected override float ValueNormalized()
    {
        return Input.GetAxis(AxisName);
    }

    private string AxisName
    {
        get { return "Joystick - " + GetStick(Stick) + " - " + GetOrientation(Orientation); }
    }

    private string GetOrientation(EInputSourceAxisGamepadOrientation a_orientation)
    {
        switch (a_orientation)
        {
            case EInputSourceAxisGamepadOrientation.Horizontal:
                return "Horizontal";
            case EInputSourceAxisGamepadOrientation.Vertical:
                return "Vertical";
            default:
                return "";
        }
    }

    private string GetStick(EInputSourceAxisJoystickStick a_stick)
    {
        switch (a_stick)
        {
            case EInputSourceAxisJoystickStick.Left:
                return "Left";
            case EInputSourceAxisJoystickStick.Right:
                return "Right";
            default:
                return "";
        }
    }

}
