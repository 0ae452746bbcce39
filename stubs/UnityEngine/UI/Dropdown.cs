// Stand-in for UnityEngine.UI.Dropdown (Unity UI): options, the chosen index and its callback, the caption shown.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the options, chosen index and caption only; Unity's Dropdown also builds and shows an
    /// option list when clicked, which this class never does.
    /// </summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData()
            {
            }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }

            public Sprite image
            {
                get => m_Image;
                set => m_Image = value;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get => m_Options;
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(int input) => Set(input, false);

        private void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0)
                return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            // An index outside the options gives an empty caption and no image here, where Unity's
            // Dropdown clamps the index into the list and shows that option.
            var data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (m_CaptionText != null)
                m_CaptionText.text = data?.text ?? "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data?.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
