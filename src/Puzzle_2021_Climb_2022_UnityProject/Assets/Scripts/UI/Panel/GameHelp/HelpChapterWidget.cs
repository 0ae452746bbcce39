/*
 * Shows one help chapter as pages with a row of puce buttons. Inflate destroys the previous pages
 * and puces, then creates a puce and a page widget for every page, in order. It wires each puce
 * and the arrow buttons, then shows the first page. SetStep is the one place that chooses the
 * visible page: it enables an arrow only when a neighbouring page exists, disables the current
 * page's puce and activates only that page.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

/// <summary>
/// Class to represent a chapter in the help panel
/// </summary>
public class HelpChapterWidget : SerializedMonoBehaviour
{
    #region Attributes    

    /// <summary>
    /// Chapter title
    /// </summary>
    [SerializeField] private TextMeshProUGUI m_TitleText;

    /// <summary>
    /// Go prev page button
    /// </summary>
    [SerializeField] private Button m_LeftButton;

    /// <summary>
    /// Go next page button
    /// </summary>
    [SerializeField] private Button m_RightButton;

    /// <summary>
    /// Page container
    /// </summary>
    [SerializeField] private Transform m_PagesRoot;

    /// <summary>
    /// Page prefab model
    /// </summary>
    [SerializeField] private HelpPageWidget m_PageModel;

    /// <summary>
    /// Page indicator button prefab model
    /// </summary>
    [SerializeField] private Button m_PuceModel;
    
    /// <summary>
    /// Container for the page indicator buttons
    /// </summary>
    [SerializeField] private Transform m_PucesRoot;

    #endregion

    #region Properties

    public HelpChapterData ChapterData { get; private set; }

    #endregion
    

    #region public methods

    public void Inflate(HelpChapterData a_chapterData)
    {
        ChapterData = a_chapterData;

        // Iterating from the last child keeps child indices valid while destroying;
        // DestroyImmediate removes old widgets before the new ones are added.
        for (var i = m_PagesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_PagesRoot.GetChild(i).gameObject);
        }

        for (var i = m_PucesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_PucesRoot.GetChild(i).gameObject);
        }

        m_pageWidgets.Clear();
        foreach (HelpPageData pageData in ChapterData.Pages)
        {
            Button puceInstance = Instantiate(m_PuceModel, m_PucesRoot);
            var widget = Instantiate(m_PageModel, m_PagesRoot);
            widget.Inflate(pageData, puceInstance);
            m_pageWidgets.Add(widget);
            
            // Each lambda captures its own widget, because widget is declared inside the loop
            // body.
            puceInstance.onClick.AddListener(() => {
                SetStep(widget);
            });
        }
        
        m_pageIndex = 0; 
        // Inflate expects at least one page; with an empty Pages array this index 0 access throws
        // ArgumentOutOfRangeException.
        SetStep(m_pageWidgets[m_pageIndex]);

        // Listeners are removed first so that repeated Inflate calls do not stack OnPrevious and
        // OnNext handlers.
        m_LeftButton.onClick.RemoveAllListeners();
        m_LeftButton.onClick.AddListener(OnPrevious);

        m_RightButton.onClick.RemoveAllListeners();
        m_RightButton.onClick.AddListener(OnNext);
        Build();
    }

    #endregion
    #region private methods

    private void Build()
    {
        m_TitleText.text = ChapterData.NameLocalized;
    }
    #endregion

    #region Associations

    List<HelpPageWidget> m_pageWidgets = new List<HelpPageWidget>();

    #endregion

    #region Callbacks

    /// <summary>
    /// Moves by one page and does nothing at either end; for example, with 3 pages at index 2,
    /// OnNext has no effect.
    /// </summary>
    public void OnNext()
    {
        if (m_pageIndex + 1 < m_pageWidgets.Count)
        {
            SetStep(m_pageWidgets[m_pageIndex + 1]);
        }
    }

    public void OnPrevious()
    {
        if (m_pageIndex - 1 > -1)
        {
            SetStep(m_pageWidgets[m_pageIndex - 1]);
        }
    }

    /// <summary>
    /// Written only by Inflate and SetStep.
    /// </summary>
    private int m_pageIndex;
    private void SetStep(HelpPageWidget a_page)
    {
        // A widget that is not in the list gives -1, which disables both arrows, enables every
        // puce and hides every page.
        m_pageIndex = m_pageWidgets.FindIndex(s => s == a_page);
        m_RightButton.interactable = (m_pageIndex != -1) && (m_pageIndex + 1 < m_pageWidgets.Count);
        m_LeftButton.interactable = (m_pageIndex != -1) && (m_pageIndex - 1 > -1);

        for (var i = 0; i < m_pageWidgets.Count; i++)
        {
            m_pageWidgets[i].PuceInstance.interactable = i != m_pageIndex;
        }
        
        for (var i = 0; i < m_pageWidgets.Count; i++)
        {
            m_pageWidgets[i].SetActive(i == m_pageIndex);
        }
    }

    #endregion
}
