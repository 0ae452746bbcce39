// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): base of the UI components, with overridable messages.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
