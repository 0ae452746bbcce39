// Stand-in for UnityEngine.Events (Unity engine): UnityEvent listener lists invoked by the game and the UI stand-ins.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string stringArgument;
        public float floatArgument;
        public int intArgument;
        public bool boolArgument;
        public Object objectArgument;

        internal void Invoke(object[] args)
        {
            if (target == null)
            {
                return;
            }
            // Unity binds the method by its name and its stored argument type. This stub takes the
            // first public method of that name with at most one parameter, passing the event's
            // argument when it fits and the stored argument otherwise.
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != method || ps.Length > 1)
                {
                    continue;
                }
                object[] call = ps.Length == 0 ? new object[0] : new[] { Argument(ps[0].ParameterType, args) };
                try
                {
                    m.Invoke(target, call);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                return;
            }
            Debug.LogError("UnityEvent: no method " + method + " on " + target);
        }

        object Argument(Type type, object[] args)
        {
            if (args.Length == 1 && args[0] != null && type.IsInstanceOfType(args[0]))
            {
                return args[0];
            }
            if (type == typeof(string)) return stringArgument;
            if (type == typeof(float)) return floatArgument;
            if (type == typeof(int)) return intArgument;
            if (type == typeof(bool)) return boolArgument;
            return objectArgument;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        internal readonly List<Delegate> m_listeners = new List<Delegate>();
        [SerializeField]
        List<PersistentCall> m_calls = new List<PersistentCall>();

        public void RemoveAllListeners() => m_listeners.Clear();

        internal void Add(Delegate d)
        {
            if (d != null)
            {
                m_listeners.Add(d);
            }
        }

        internal void Raise(params object[] args)
        {
            foreach (PersistentCall call in m_calls.ToArray())
            {
                call.Invoke(args);
            }
            foreach (Delegate d in m_listeners.ToArray())
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() => Raise();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Raise(arg0);
    }
}
