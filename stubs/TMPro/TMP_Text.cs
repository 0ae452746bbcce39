// Stand-in for TMPro texts (TextMesh Pro): TMP_Text, TextMeshProUGUI and TextMeshPro keep text and style; nothing is
// drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private FontStyles m_fontStyle;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public FontStyles fontStyle
        {
            get => m_fontStyle;
            set => m_fontStyle = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
