// Stand-in for the UnityEngine.UI selectables (Unity UI): Selectable, Button, Toggle and Slider with their state
// and callbacks. A pointer click on an interactable element selects it and does what the element does on a click.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerClickHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        // Interactable unless switched off here or by a CanvasGroup above (up to one that ignores its parents).
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                        return false;
                    if (group.ignoreParentGroups)
                        break;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            var eventSystem = EventSystem.Ensure();
            if (!eventSystem.alreadySelecting)
                eventSystem.SetSelectedGameObject(gameObject);
        }

        protected bool IsClickable(PointerEventData eventData)
        {
            return eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable();
        }

        /// <summary>
        /// Selection happens on a click here, while Unity's Selectable selects on pointer down.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsClickable(eventData))
                Select();
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (IsClickable(eventData))
                m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (sendCallback)
                m_OnValueChanged.Invoke(m_IsOn);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (IsClickable(eventData))
                isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers)
                newValue = Mathf.Round(newValue);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            if (sendCallback)
                m_OnValueChanged.Invoke(newValue);
        }
    }
}
