// Stand-in for UnityEngine.ScriptableObject (Unity engine): data assets with Awake/OnEnable on creation.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
            Engine.Register(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Initialise(so);
            return so;
        }

        internal static void Initialise(ScriptableObject so)
        {
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
        }
    }
}
