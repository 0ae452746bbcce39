// Stand-in for UnityEngine.UI.InputField (Unity UI): the text with its change and end-edit callbacks. A click selects
// the field (EventSystem.currentSelectedGameObject); the player types into the selected field.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        private void SetText(string input, bool sendCallback)
        {
            input ??= "";
            if (m_Text == input)
                return;
            m_Text = input;
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Text);
        }
    }
}
