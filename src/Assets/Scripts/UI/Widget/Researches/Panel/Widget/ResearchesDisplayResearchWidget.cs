/*
 * Shows one entry of the research queue. Position 0 uses the active layout with a progress gauge,
 * and later positions use the queued layout with their rank. Inflate stores the research, gets or
 * creates its ResearchItem and calls Build; Build runs again on every localization change. Colors
 * come from the speciality table entry matching the research, or from the default block. OnCancel
 * plays a click sound and dequeues the research.
 */
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResearchesDisplayResearchWidget : MonoBehaviour
{
    /// <summary>
    /// Looked up by speciality in Build to choose colors.
    /// </summary>
    [SerializeField] private ResearchesSpecialityData[] Specialities = new ResearchesSpecialityData[] { };

    [SerializeField] private GameObject m_ActiveLayout;
    [SerializeField] private GameObject m_QueuedLayout;
    [SerializeField] private Image m_BackgroundImage;
    [SerializeField] private Image m_StrokeImage;
    [SerializeField] private Image m_IconImage;

    [Header("General")]
    [SerializeField] private List<TextMeshProUGUI> m_NameTexts = new List<TextMeshProUGUI>();
    [SerializeField] private List<TextMeshProUGUI> m_CostTexts = new List<TextMeshProUGUI>();

    [SerializeField] private ResearchesResearchableResearchWidget.ResearchesResearchableResearchColorBlockData m_DefaultColor;

    [Header("Active")]
    [SerializeField] private SelectionGaugeWidget m_GaugeComponent;

    [Header("Queued")]
    [SerializeField] private GameObject m_TickComponent;
    [SerializeField] private TextMeshProUGUI m_TickText;

    public Researchable Research { get; private set; }
    public ResearchItem ResearchItem { get; private set; }

    /// <summary>
    /// 0 means the research in progress; higher values are the rank in the queue.
    /// </summary>
    private int m_position;

    #region Build
    public void Inflate(Researchable a_research, int a_position)
    {
        Research = a_research;

        ResearchItem = Game.ResearchService.GetOrCreateResearchItem(Research);

        m_position = a_position;

        Build();
    }

    void Start()
    {
        LocalizationManager.OnLocalizeEvent += Build;
    }

    void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= Build;
    }

    private void Build()
    {
        // The gauge is reinflated with a 0–100 range, matching Update's progress times 100.
        m_GaugeComponent.Inflate(true, 0.0f, 100.0f);

        foreach(var nameText in m_NameTexts)
        {
            nameText.text = Research.NameLocalized;
        }

        foreach (var costText in m_CostTexts)
        {
            // Cost shown with at most four decimals, then the translated unit; e.g. 12.5 becomes
            // "12.5 " followed by the unit.
            costText.text = string.Format("{0:0.####} " + LocalizationUtils.GetTranslation("COMMON_UNIT_RESEARCH_POINTS", ""), Research.Cost);
        }

        // At position 0 the tick is hidden, though its text is still written.
        m_ActiveLayout.SetActive(m_position == 0);
        m_QueuedLayout.SetActive(m_position > 0);
        m_TickComponent.SetActive(m_position > 0);
        m_TickText.text = string.Format("{0}", m_position);

        m_IconImage.sprite = Research.Icon;

        // First table entry whose speciality matches; no match falls back to m_DefaultColor.
        var specialityData = Specialities.FirstOrDefault(x => x.Speciality.Speciality == Research.Speciality);
        if (specialityData == null)
        {
            SetColors(m_DefaultColor);
        }
        else
        {
            SetColors(specialityData.ResearchIconColors);
        }
    }

    private void SetColors(ResearchesResearchableResearchWidget.ResearchesResearchableResearchColorBlockData a_data)
    {
        // Background takes the unlocked color and the stroke takes the locked color of the chosen
        // block.
        m_BackgroundImage.color = a_data.BackgroundUnlockedColor;
        m_StrokeImage.color = a_data.BackgroundLockedColor;
        m_BackgroundImage.color = a_data.BackgroundUnlockedColor;
    }

    void Update()
    {
        // Gauge updates only while the active layout is visible, so queued entries skip this work.
        if (m_ActiveLayout.activeInHierarchy)
        {
            m_GaugeComponent.UpdateValue(ResearchItem.ProgressNormalized * 100.0f);
        }
    }
    #endregion

    #region Click Actions
    public void OnCancel()
    {
        // The cancel sound plays before the research is removed from the queue.
        Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_ResearchCancel);
        Game.ResearchService.DequeueResearch(Research);
    } 
    #endregion
}
