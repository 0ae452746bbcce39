/*
 * Base for the system views that ViewManager drives: every hook is an empty virtual, so a subclass
 * overrides only the ones it needs.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BaseSystemView : SerializedScriptableObject, ISystemView
{
    public virtual string GetName()
    {
        return "";
    }

    public virtual void OnBegin()
    {

    }

    public virtual void OnUpdate()
    {

    }

    public virtual void OnDrawGizmos()
    {

    }

    public virtual void OnEnd()
    {

    }
}
