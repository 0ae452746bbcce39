// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): the current event system and the selected object.
// There is no raycast against the UI here: the pointer counts as over the UI only when a UI element was pressed
// (a PointerEventData made) this frame or just before it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        internal static int s_PointerFrame = int.MinValue;

        private GameObject m_CurrentSelected;
        private bool m_Selecting;

        public static EventSystem current
        {
            get => s_Systems.Count > 0 ? s_Systems[0] : null;
            set
            {
                s_Systems.Remove(value);
                s_Systems.Insert(0, value);
            }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        public bool alreadySelecting => m_Selecting;

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting || selected == m_CurrentSelected)
                return;
            m_Selecting = true;
            if (m_CurrentSelected != null)
            {
                foreach (var handler in m_CurrentSelected.GetComponents<IDeselectHandler>())
                    handler.OnDeselect(pointer);
            }
            m_CurrentSelected = selected;
            if (selected != null)
            {
                foreach (var handler in selected.GetComponents<ISelectHandler>())
                    handler.OnSelect(pointer);
            }
            m_Selecting = false;
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);

        public bool IsPointerOverGameObject(int pointerId)
        {
            int frames = Time.frameCount - s_PointerFrame;
            return frames >= 0 && frames <= 1;
        }

        // An element selected while the scene has no EventSystem gets one, as every UI scene holds one.
        internal static EventSystem Ensure()
        {
            return current != null ? current : new GameObject("EventSystem").AddComponent<EventSystem>();
        }
    }
}
