/*
 * Fills the service building tooltip from Target, the hovered service entry. It shows the
 * localized name and description, capacity, duration, throughput, attractiveness, a summary of
 * visitor needs and one icon per worker. Build runs the base step first and stops when no target
 * is set. The need rows and worker icons are destroyed and rebuilt from prefabs on every call, so
 * they always reflect the current target.
 */
using System.Collections.Generic;
using System.Linq;

using TMPro;

using UnityEngine;

public class BuildingToolbarServiceTooltipWidget : BuildingToolbarTooltipWidget<BuildingToolbarServiceWidget>
{
    #region UI

    [Header("General")]
    [SerializeField]
    private TextMeshProUGUI m_NameText;
    [SerializeField]
    private TextMeshProUGUI m_Description;

    [SerializeField]
    private Transform m_WorkforcesRoot;

    [SerializeField]
    private GameObject m_WorkforceModel;

    [Header("Parameters")]
    [SerializeField]
    private TextMeshProUGUI m_CapacityText;
    [SerializeField]
    private TextMeshProUGUI m_DurationText;
    [SerializeField]
    private TextMeshProUGUI m_EffiencyMaxText;
    [SerializeField]
    private TextMeshProUGUI m_AttractivnessText;

    [Header("Needs")]
    [SerializeField]
    private BuildingToolbarServiceTooltipNeedWidget m_NeedModel;
    [SerializeField]
    private Transform m_NeedsRoot;

    #endregion

    protected override void Build()
    {
        base.Build();

        if (Target == null)
        {
            return;
        }

        m_NameText.text = LocalizationUtils.GetTranslation(Target.BuidlingDescriptor.Name);
        m_Description.text = LocalizationUtils.GetTranslation(Target.BuidlingDescriptor.DescriptionKey);

        m_CapacityText.text = string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER"), Target.Script.Capacity);
        m_DurationText.text = ValueFormater.FormatCompleteTime(Target.Script.Duration);
        // Throughput is capacity divided by duration. For example, capacity 8 and duration 2 show
        // "4" followed by the per-hour skier unit.
        m_EffiencyMaxText.text = string.Format("{0:0.####} " + LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER_PER_HOUR"), Target.Script.Capacity / Target.Script.Duration);
        m_AttractivnessText.text = ValueFormater.FormatWithColor(Target.BuidlingDescriptor.AttractivnessValue);

        // Process needs summary (debounce & sorting)
        for (int i = m_NeedsRoot.childCount - 1; i >= 0; i--)
        {
            // DestroyImmediate removes each child at once, so the rows added below are not mixed
            // with old ones. Walking backward keeps the remaining child indices valid while
            // removing.
            DestroyImmediate(m_NeedsRoot.GetChild(i).gameObject);
        }
        // Needs are sorted by category order first, so the keys below are first met in that order.
        var needs = Target.Script.VisitorNeeds.OrderBy(x => VisitorNeedsUtils.GetNeedCategoryOrder(x.Need)).ToArray();
        Dictionary<EVisitorNeed, float> needToValue = new Dictionary<EVisitorNeed, float>();
        foreach(var need in needs)
        {
            // One need entry can carry several flags, and each flag gets its own row. Values for
            // the same flag add up across entries. For example, two entries both holding one flag
            // with values 2 and 3 give a single row showing 5.
            var listOfNeeds = VisitorNeedsUtils.GetNeedsListFromFlags(need.Need);
            foreach (var tempNeed in listOfNeeds)
            {
                if (!needToValue.ContainsKey(tempNeed))
                {
                    needToValue.Add(tempNeed, 0f);
                }

                needToValue[tempNeed] += need.Value;
            }
        }
        foreach(var newNeed in needToValue.Keys)
        {
            var tooltipNeed = Instantiate(m_NeedModel, m_NeedsRoot);
            tooltipNeed.Inflate(newNeed, needToValue[newNeed]);
        }

        // Workforces
        for (int i = m_WorkforcesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_WorkforcesRoot.GetChild(i).gameObject);
        }
        // Places one workforce icon for each worker. A count of zero leaves the row empty.
        for (int i = 0; i < Target.Script.WorkersCount; i++)
        {
            Instantiate(m_WorkforceModel, m_WorkforcesRoot);
        }
    }
}
