/*
 * Displays one step of a tutorial chapter: a caller passes the chapter, its instruction lines, a
 * zero-based step index and a total, and the screen rebuilds its text lines, speaker image, title
 * and step counter. Inflate stores these and must run before Build reads them. Showing the screen
 * pauses game time and hiding resumes it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649

public class ScreenTuto : Screen
{
    [SerializeField] private Image m_CharacterImage;
    [SerializeField] private TextMeshProUGUI m_TitleText;
    [SerializeField] private TextMeshProUGUI m_IndexText;
    [SerializeField] private Transform m_LinesRoot;
    [SerializeField] private TextMeshProUGUI m_LineModel;

    private int m_currentIndex;
    private int m_maxIndex;
    public TutoBoxChapterData Chapter { get; private set; }

    TutoBoxChapterData.TutoBoxChapterInstructionData[] m_instructions;
    public void Inflate(TutoBoxChapterData a_chapter, TutoBoxChapterData.TutoBoxChapterInstructionData[] a_instructions, int a_currentIndex, int a_maxIndex)
    {
        Chapter = a_chapter;
        // Stored one-based, so step index 0 of 5 reads "01" and "05".
        m_currentIndex = a_currentIndex + 1;
        m_maxIndex = a_maxIndex;
        m_instructions = a_instructions;
        Build();
    }

    private void Build()
    {
        // element cleanup
        for (int i = m_LinesRoot.childCount - 1; i >= 0; i--)
        {
            // Old lines are destroyed right away so that a repeated Inflate does not leave them
            // beside the new ones.
            DestroyImmediate(m_LinesRoot.GetChild(i).gameObject);
        }
        foreach (var instruction in m_instructions)
        {
            var line = Instantiate(m_LineModel, m_LinesRoot);
            var fontIndex = 0;
            if (instruction.IsBold)
                fontIndex += 1;
            if (instruction.IsItalic)
                fontIndex += 2;
            // Bold adds 1 and italic adds 2, matching the TextMeshPro FontStyles flags, so both
            // together give 3.
            var fontStyle = (FontStyles)fontIndex;
            line.fontStyle = fontStyle;
            line.text = instruction.ValueLocalized;
        }
        m_CharacterImage.sprite = Chapter.Speaker;

        m_TitleText.text = Chapter.NameLocalized;
        // "{0:00}" pads to at least two digits: 3 becomes "03", while 123 stays "123".
        var formatCurrent = String.Format("{0:00}", m_currentIndex);
        var formatMax = String.Format("{0:00}", m_maxIndex);
        m_IndexText.text = string.Format(LocalizationUtils.GetTranslation("TUTO_STEPS_{0}_{1}", ""), formatCurrent, formatMax);
    }

    public override void Show()
    {
        base.Show();
        Game.GameTimeHours.Pause();
    }

    public override void Hide()
    {
        base.Hide();
        // Resumes the game time paused in Show.
        Game.GameTimeHours.Start();
    }
}

#pragma warning restore 0649
