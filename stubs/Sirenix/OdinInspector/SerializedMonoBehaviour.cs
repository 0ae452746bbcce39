// Stand-in for Sirenix.OdinInspector.SerializedMonoBehaviour (Odin Inspector): a MonoBehaviour whose fields Odin
// serialises, with overridable serialisation callbacks.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour, ISerializationCallbackReceiver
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
