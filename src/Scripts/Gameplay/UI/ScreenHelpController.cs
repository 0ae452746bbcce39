/*
 * Help screen that, on Init, clears its button root and builds one chapter button per HelpData
 * chapter. Selecting a button fills the shared chapter widget and marks only that button as
 * selected. Each Show raises a static callback, which TutoWindow hooks for its HelpWindow step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenHelpController : Screen
{
    public static Action OnScreenHelpShowCallback;

    [SerializeField] private HelpData m_Data;
    [SerializeField] private HelpChapterButtonWidget m_ChapterButtonModel;
    [SerializeField] private Transform m_ChapterButtonsRoot;

    [SerializeField] private HelpChapterWidget m_ChapterWidget;

    private List<HelpChapterButtonWidget> m_chapterWidgets = new List<HelpChapterButtonWidget>();

    protected override void Init()
    {
        base.Init();

        // element cleanup
        for (int i = m_ChapterButtonsRoot.childCount - 1; i >= 0; i--)
        {
            // Runs from the last child down, so removals do not shift the indices still to visit.
            // DestroyImmediate removes each child at once, before the new buttons are added.
            DestroyImmediate(m_ChapterButtonsRoot.GetChild(i).gameObject);
        }

        m_chapterWidgets.Clear();

        // element creation
        foreach (var element in m_Data.HelpChapters)
        {
            // HelpChapters must hold at least one chapter, because the first widget in the list is
            // selected right after this loop.
            var button = Instantiate(m_ChapterButtonModel, m_ChapterButtonsRoot);
            button.Inflate(element);
            // Each button reports clicks back to OnChapterSelected, which ties every button to the
            // one shared chapter widget.
            button.OnChapterSelectedCallback = OnChapterSelected;
            m_chapterWidgets.Add(button);
        }

        // init
        OnChapterSelected(m_chapterWidgets[0]);
    }

    public override void Show()
    {
        base.Show();

        OnScreenHelpShowCallback?.Invoke();
    }

    private void OnChapterSelected(HelpChapterButtonWidget a_target)
    {
        m_ChapterWidget.Inflate(a_target.ChapterData);

        for (int i = 0; i <m_chapterWidgets.Count; i++)
        {
            // Exactly the clicked widget gets true; every other widget is cleared.
            m_chapterWidgets[i].SetChapterSelected(a_target == m_chapterWidgets[i]);
        }
    }
}
