/*
 * Treats a Unity input axis, named from stick and button type such as "Joystick - Right -
 * Trigger", as a button that counts as pressed while its value is above 0. Press and release edges
 * come from two samples taken at most once per frame.
 */
using System;
using UnityEngine;

public class InputSourceKeyGamepad : InputSourceKey
{
    [SerializeField] public EInputSourceAxisJoystickStick Stick;
    [SerializeField] public EInputSourceAxisJoystickButton Button;

    /// <summary>
    /// Value from the previous sampled frame, compared with m_currentValue to find edges.
    /// </summary>
    private float m_previousValue = 0;
    private int m_previousFrame = 0;
    private float m_currentValue = 0;

    protected override bool KeyDown()
    {
        UpdateValue();
        // E.g. a previous value of 0 and a current value of 0.4 make a press on this frame; a
        // later frame still at 0.4 does not.
        return (!KeyState(m_previousValue) && KeyState(m_currentValue));
    }

    protected override bool KeyUp()
    {
        UpdateValue();
        return (KeyState(m_previousValue) && !KeyState(m_currentValue));
    }

    protected override bool Key()
    {
        // Reads the axis directly, so the held state needs no per-frame sampling.
        return KeyState(Input.GetAxis(AxisName));
    }

    private bool KeyState(float a_value)
    {
        UpdateValue();
        return a_value > 0;
    }

    private void UpdateValue()
    {
        // The frame guard turns extra calls in the same frame into no-ops, so KeyDown, KeyUp and
        // KeyState can all call it. When polling skips frames, the edge is measured against the
        // last polled frame.
        if (Time.frameCount != m_previousFrame)
        {
            m_previousFrame = Time.frameCount;
            m_previousValue = m_currentValue;
            m_currentValue = Input.GetAxis(AxisName);
        }
    }

    private string AxisName
    {
        get { return "Joystick - " + GetStick(Stick) + " - " + GetButtonType(Button); }
    }

    private string GetButtonType(EInputSourceAxisJoystickButton a_type)
    {
        switch (a_type)
        {
            case EInputSourceAxisJoystickButton.Trigger:
                return "Trigger";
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
