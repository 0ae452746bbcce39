/*
 * Generic widget layer for one input source type T. It accepts only bindings whose source is a T,
 * reads its source from the input manager and registers new sources there.
 */
using System;
using UnityEngine;

public abstract class ABindingWidget<T> : ABindingWidget where T : IInputSource
{
    public T m_inputSource
    {
        get
        {
            // Reads the first entry of the controls returned for m_inputType and T on every
            // access.
            return Core.InputManager.GetKeyControls<T>(m_inputType)[0];
        }
    }

    public override void Inflate(InputBinding a_inputBinding)
    {
        // A binding whose source is not a T is ignored, leaving m_inputType and the display
        // unchanged.
        if(!(a_inputBinding.inputSource is T))
        {
            return;
        }
        m_inputType = a_inputBinding.inputType;

        Inflate();
    }

    protected void RegisterInput(T a_source)
    {
        // Registers a_source under the widget's current m_inputType with the input manager.
        Core.InputManager.RegisterBinding(m_inputType, a_source);
    }
    
    public override Type GetBindingType()
    {
        return typeof(T);
    }
}
