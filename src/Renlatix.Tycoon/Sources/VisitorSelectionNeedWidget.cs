/*
 * Shows one visitor need as a named line with a gauge and a localized tooltip. Inflate sets the
 * visitor, need type, name key and tooltip text, and Update copies the need's current value into
 * the gauge every frame.
 */
using ModelShark;
using UnityEngine;

public class VisitorSelectionNeedWidget : SelectionLineNameValuesWidget
{
    [SerializeField]
    private SelectionGaugeWidget m_Gauge;

    [SerializeField]
    private TooltipTrigger m_Tooltip;

    public Visitor Visitor { get; private set; }
    public EVisitorNeed NeedType { get; private set; }

    public void Inflate(Visitor a_visitor, EVisitorNeed a_needType)
    {
        this.Visitor = a_visitor;
        this.NeedType = a_needType;

        Inflate(VisitorNeedsUtils.GetNeedNameKey(NeedType));

        // The gauge spans 0 to 100, the range the per-frame need values are shown against.
        m_Gauge.Inflate(true, 0f, 100f);

        // create the tooltips text
        m_Tooltip.SetText("Content", LocalizationUtils.GetTranslation(GetNeedTooltipKey(a_needType)));
    }

    string GetNeedTooltipKey(EVisitorNeed a_need)
    {
        // Any need without a case here gets the NOT_IMPLEMENTED key as its tooltip source.
        switch (a_need)
        {
            case EVisitorNeed.Attractivness:
                return "STAT_SCREEN_VISITORS_ATTRACTIVNESS_TOOLTIP";
            case EVisitorNeed.Challenge:
                return "STAT_SCREEN_VISITORS_CHALLENGE_TOOLTIP";
            case EVisitorNeed.Endurance:
                return "STAT_SCREEN_VISITORS_ENDURANCE_TOOLTIP";
            case EVisitorNeed.Energy:
                return "STAT_SCREEN_VISITORS_ENERGY_TOOLTIP";
            case EVisitorNeed.Exploration:
                return "STAT_SCREEN_VISITORS_EXPLORATION_TOOLTIP";
            case EVisitorNeed.Food:
                return "STAT_SCREEN_VISITORS_FOOD_TOOLTIP";
            case EVisitorNeed.Frequentation:
                return "STAT_SCREEN_VISITORS_FREQUENTATION_TOOLTIP";
            case EVisitorNeed.Heat:
                return "STAT_SCREEN_VISITORS_HEAT_TOOLTIP";
            case EVisitorNeed.Security:
                return "STAT_SCREEN_VISITORS_SECURITY_TOOLTIP";
        }
        return "NOT_IMPLEMENTED";
    }

    void Update()
    {
        // Reads Visitor every frame, so Inflate must run before the first Update.
        m_Gauge.UpdateValue(Visitor.NeedController.GetNeed(NeedType).Value);
    }
}
