// Stand-in for UIEventDelegate (EventDelegate, ReorderableEventList): a list of callbacks, each a target object with
// the name of a method and its parameters (an object, or a value; optional ones may be left out), invoked in order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UIEventDelegate
{
    [Serializable]
    public class EventDelegate
    {
        [Serializable]
        public class Parameter
        {
            public UnityEngine.Object Object;
            public string Value;
        }

        public UnityEngine.Object Target;
        public string MethodName;
        public List<Parameter> Parameters = new List<Parameter>();

        public EventDelegate()
        {
        }

        public void Execute()
        {
            if (Target == null || string.IsNullOrEmpty(MethodName))
            {
                return;
            }
            foreach (MethodInfo method in Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] ps = method.GetParameters();
                if (method.Name != MethodName || ps.Length < Parameters.Count || (ps.Length > Parameters.Count && !ps[Parameters.Count].IsOptional))
                {
                    continue;
                }
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    args[i] = i >= Parameters.Count ? ps[i].DefaultValue
                        : Parameters[i].Object != null ? Parameters[i].Object
                        : Convert.ChangeType(Parameters[i].Value, ps[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                }
                method.Invoke(Target, args);
                return;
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
