/*
 * Shows a visitor's ski level: each level widget turns on when its own skill range contains the
 * level, and the tooltip names the level's band.
 */
using ModelShark;
using UnityEngine;

public class VisitorSkiLevelsWidget : MonoBehaviour
{
    [SerializeField]
    private VisitorSkiLevelWidget[] m_levels = new VisitorSkiLevelWidget[0];

    [SerializeField]
    private TooltipTrigger m_toolTip;

    public void Inflate(int a_skiLevel = 0)
    {
        SetSkiLevel(a_skiLevel);
        m_toolTip.SetText("Content", LocalizationUtils.GetTranslation(GetSkiLevelTooltipKey(a_skiLevel)));
    }

    string GetSkiLevelTooltipKey(int a_skiLevel)
    {
        // Bands are checked from the lowest upward with inclusive limits, so a level equal to
        // Medium.Value counts as medium and one just above VeryHard.Value counts as expert.
        if (a_skiLevel <= SkiingLevel.Easy.Value)
            return "SELECTION_VISITOR_LEVEL_NAME_BEGINNER";
        if (a_skiLevel <= SkiingLevel.Medium.Value)
            return "SELECTION_VISITOR_LEVEL_NAME_MEDIUM";
        if (a_skiLevel <= SkiingLevel.Hard.Value)
            return "SELECTION_VISITOR_LEVEL_NAME_INTERMEDIATE";
        if (a_skiLevel <= SkiingLevel.VeryHard.Value)
            return "SELECTION_VISITOR_LEVEL_NAME_CONFIRMED";

        return "SELECTION_VISITOR_LEVEL_NAME_EXPERT";
    }

    public void SetSkiLevel(int a_skiLevel)
    {
        for (int i = 0; i < m_levels.Length; ++i)
        {
            m_levels[i].SetState(m_levels[i].GetSkiLevelRange.IsContain(a_skiLevel));
        }
    }
}
