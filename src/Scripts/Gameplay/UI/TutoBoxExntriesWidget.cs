/*
 * Shows a TutoBoxService's current chapter and rebuilds on every OnStateChanged. Inflate moves the
 * subscription to the new service, dropping the old one so a rebind does not build twice, and
 * OnDestroy drops it too. Each build clears all lines and hides the content when no chapter runs.
 * Otherwise it adds one read-only toggle per entry with its header and text, ticked when
 * validated.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD list of the running tutorial chapter: its name and one line per entry (header, text, ticked once validated).
/// Hidden while no chapter runs.
/// </summary>
public class TutoBoxExntriesWidget : MonoBehaviour
{
    [SerializeField] private GameObject m_Content;
    [SerializeField] private TextMeshProUGUI m_TitleText;
    [SerializeField] private Transform m_EntriesRoot;
    [SerializeField] private Toggle m_EntryModel;

    private TutoBoxService m_service;

    public void Inflate(TutoBoxService a_service)
    {
        if (m_service != null)
        {
            m_service.OnStateChanged -= Build;
        }
        m_service = a_service;
        m_service.OnStateChanged += Build;
        Build();
    }

    private void OnDestroy()
    {
        if (m_service != null)
        {
            m_service.OnStateChanged -= Build;
        }
    }

    private void Build()
    {
        for (int i = m_EntriesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_EntriesRoot.GetChild(i).gameObject);
        }

        TutoBoxChapterData chapter = m_service.CurrentChapter;
        m_Content.SetActive(chapter != null);
        if (chapter == null)
        {
            return;
        }

        m_TitleText.text = chapter.NameLocalized;
        foreach (TutoBoxEntryData entry in chapter.Entries)
        {
            Toggle line = Instantiate(m_EntryModel, m_EntriesRoot);
            line.gameObject.SetActive(true);
            line.interactable = false;
            // Sets the tick without raising the toggle's onValueChanged.
            line.SetIsOnWithoutNotify(m_service.IsValidated(entry));
            line.GetComponentInChildren<TextMeshProUGUI>(true).text = entry.GetHeader() + "\n" + entry.GetText();
        }
    }
}
