// Stand-in for Sirenix.OdinInspector.SerializedScriptableObject (Odin Inspector): a ScriptableObject whose fields Odin
// serialises, with overridable serialisation callbacks.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedScriptableObject : ScriptableObject, ISerializationCallbackReceiver
    {
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            OnBeforeSerialize();
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            OnAfterDeserialize();
        }

        protected virtual void OnBeforeSerialize()
        {
        }

        protected virtual void OnAfterDeserialize()
        {
        }
    }
}
