// Stand-in for the UnityEngine.EventSystems event data and handler interfaces (Unity UI).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        // A pointer event is only made for a press on the UI: the event system remembers the frame for
        // IsPointerOverGameObject.
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            EventSystem.s_PointerFrame = Time.frameCount;
        }

        public Vector2 position { get; set; }

        public InputButton button { get; set; }
    }
}
