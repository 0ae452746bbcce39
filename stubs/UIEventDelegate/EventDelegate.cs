// Stand-in for UIEventDelegate (EventDelegate, ReorderableEventList): a list of callbacks, each a C# delegate or a
// target object with the name of a parameterless method, invoked in order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UIEventDelegate
{
    [Serializable]
    public class EventDelegate
    {
        public UnityEngine.Object Target;
        public string MethodName;
        [NonSerialized]
        Action m_callback;

        public EventDelegate()
        {
        }

        public EventDelegate(Action callback)
        {
            m_callback = callback;
        }

        public void Execute()
        {
            if (m_callback != null)
            {
                m_callback();
                return;
            }
            if (Target != null && !string.IsNullOrEmpty(MethodName))
            {
                MethodInfo method = Target.GetType().GetMethod(MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                method?.Invoke(Target, null);
            }
        }

        public static void Execute(List<EventDelegate> list)
        {
            foreach (EventDelegate eventDelegate in list.ToArray())
            {
                eventDelegate?.Execute();
            }
        }
    }

    [Serializable]
    public class ReorderableEventList
    {
        public List<EventDelegate> List = new List<EventDelegate>();
    }
}
