/*
 * Forwards clicks and updates to caller-supplied callbacks, passing the 2D cursor position. A null
 * callback is skipped, and so is any call made without a cursor position. Cancel finishes the
 * tool.
 */
using UnityEngine;
using System;

public class DelegateInterfaceTool : BaseInterfaceTool
{
    private Action<Vector2> m_onClick;
    private Action<Vector2> m_onUpdate;

    public DelegateInterfaceTool(Action<Vector2> onClick, Action<Vector2> onUpdate)
    {
        m_onClick = onClick;
        m_onUpdate = onUpdate;
    }

    public override void OnUpdate(InterfaceToolContext context)
    {
        if (context.HasCursorPosition && m_onUpdate != null)
        {
            m_onUpdate(context.CursorPosition2D);
        }
    }

    public override void OnClick(InterfaceToolContext context)
    {
        if (context.HasCursorPosition && m_onClick != null)
        {
            m_onClick(context.CursorPosition2D);
        }
    }

    public override void OnCancel(InterfaceToolContext context)
    {
        Finished = true;
    }
}
