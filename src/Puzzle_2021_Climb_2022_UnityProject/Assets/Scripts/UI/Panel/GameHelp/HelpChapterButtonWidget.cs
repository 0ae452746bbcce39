/*
 * Button in the help panel's chapter list. Inflate stores the chapter and shows its localized
 * name, OnChapterSelected reports this widget through OnChapterSelectedCallback, and
 * SetChapterSelected drives the animator's Selected bool.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Class to represent a button to select the chapter in the help panel
/// </summary>
public class HelpChapterButtonWidget : MonoBehaviour
{
    #region Attributes

    /// <summary>
    /// Chapter title
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_titleText;

    [SerializeField] private Animator m_animatorController;

    #endregion

    #region Properties

    public HelpChapterData ChapterData { get; private set; }

    #endregion
    
    #region public methods

    public void Inflate(HelpChapterData a_chapterData)
    {
        ChapterData = a_chapterData;
        
        Build();
    }

    #endregion

    #region private methods

    private void Build()
    {
        m_titleText.text = ChapterData.NameLocalized;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// The invocation is null-conditional, so selecting does nothing while this is unset.
    /// </summary>
    internal Action<HelpChapterButtonWidget> OnChapterSelectedCallback;
    public void OnChapterSelected()
    {
        OnChapterSelectedCallback?.Invoke(this);
    }

    public void SetChapterSelected(bool a_isSelected)
    {
        m_animatorController.SetBool("Selected", a_isSelected);
    }

    #endregion
}
