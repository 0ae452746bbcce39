/*
 * Builds the whole research tree once in Init. Age widgets are created in order of age number,
 * each with a background widget bound to it, then one title per research group, then the links.
 * Links come last, once every age exists, because a condition may sit in any age. Each research
 * gets one link from every condition that has a widget.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Research tree window: one block per age, holding the researches of that age on a grid, linked to their conditions
/// </summary>
public class ScreenResearches : StatsWindow
{
    /// <summary>
    /// Size in pixels of a cell of the research grid
    /// </summary>
    private const float GridCellSize = 120f;

    [Header("Ages")]
    [SerializeField]
    private Transform m_AgesRoot;
    [SerializeField]
    private ResearchesResearchableAgeWidget m_AgeModel;
    [SerializeField]
    private Transform m_AgeBackgroundsRoot;
    [SerializeField]
    private ResearchesResearchableAgeBackgroundWidget m_AgeBackgroundModel;

    [Header("Categories")]
    [SerializeField]
    private Transform m_TitlesRoot;
    [SerializeField]
    private ResearchesTitleWidget m_TitleModel;

    [Header("Links")]
    [SerializeField]
    private Transform m_LinksRoot;
    [SerializeField]
    private ResearchesResearchableLinkWidget m_LinkModel;

    private List<ResearchesResearchableAgeWidget> m_ages = new List<ResearchesResearchableAgeWidget>();

    public static float GridSizeComputer(int a_cellCount)
    {
        // For example, 3 cells give 360 pixels.
        return a_cellCount * GridCellSize;
    }

    protected override void Init()
    {
        base.Init();

        foreach (ResearchableAge age in Game.Data.ResearchesData.Ages.OrderBy(a => a.Age))
        {
            ResearchesResearchableAgeWidget ageWidget = Instantiate(m_AgeModel, m_AgesRoot);
            ageWidget.Inflate(age);
            // The background is given the age widget it belongs to, so that widget is created
            // first.
            Instantiate(m_AgeBackgroundModel, m_AgeBackgroundsRoot).Inflate(age, ageWidget);
            m_ages.Add(ageWidget);
        }

        foreach (TechTreeData.ResearchesData researches in Game.Data.ResearchesData.Researchables)
        {
            Instantiate(m_TitleModel, m_TitlesRoot).Inflate(researches);
        }

        // Flattens the research widgets of all ages into one list, so a condition is found
        // whatever age holds it.
        List<ResearchesResearchableResearchWidget> researchWidgets = m_ages.SelectMany(a => a.ResearcheWidgets).ToList();
        foreach (ResearchesResearchableResearchWidget end in researchWidgets)
        {
            foreach (AResearchable condition in end.Research.Conditions)
            {
                ResearchesResearchableResearchWidget start = researchWidgets.Find(w => w.Research == condition);
                // A condition with no research widget in the tree gets no link.
                if (start != null)
                {
                    // The link runs from the condition's widget transform to the research that
                    // requires it.
                    Instantiate(m_LinkModel, m_LinksRoot).Inflate(start.transform, end);
                }
            }
        }
    }
}
