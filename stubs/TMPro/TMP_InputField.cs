// Stand-in for TMPro.TMP_InputField (TextMesh Pro): the text with its change, end-edit and submit callbacks. A click
// selects the field (EventSystem.currentSelectedGameObject); the player types into the selected field.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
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
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        /// <summary>
        /// Nothing in this class raises onEndEdit or onSubmit, while TextMesh Pro raises them when
        /// editing ends and when the text is submitted.
        /// </summary>
        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }

        public SubmitEvent onSubmit
        {
            get => m_OnSubmit;
            set => m_OnSubmit = value;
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
