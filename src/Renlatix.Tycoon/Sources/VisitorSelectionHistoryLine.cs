/*
 * Renders one visitor history entry as a line. It shows a localized title chosen by entry type, a
 * sign icon colored by the total of the entry's need changes, a tooltip listing each change, and
 * the entry's end time as a day and hour. Inflate sets the entry and title once, while Update
 * recomputes the sign and the date every frame, so an entry that is still open keeps changing.
 * Clicking a slope entry locks the camera on that slope's building.
 */
using ModelShark;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VisitorSelectionHistoryLine : MonoBehaviour
{
    #region General
    [Header("General")]
    [SerializeField]
    private TextMeshProUGUI m_NameText;
    [SerializeField]
    private TextMeshProUGUI m_DateText;
    [SerializeField]
    private Image m_SignImage;

    /// <summary>
    /// These colors tint the sign image and also color the values in the tooltip lines.
    /// </summary>
    [SerializeField]
    private Color m_ColorPositive = new Color(1f, 1f, 1f, 1f);
    [SerializeField]
    private Color m_ColorNeutral = new Color(1f, 1f, 1f, 1f);
    [SerializeField]
    private Color m_ColorNegative = new Color(1f, 1f, 1f, 1f);
    #endregion

    #region Sign
    [Header("Sign")]
    [SerializeField]
    private Sprite m_SignPositive1;
    [SerializeField]
    private Sprite m_SignPositive2;
    /// <summary>
    /// A total inside this range counts as neutral before its sign is checked.
    /// </summary>
    [SerializeField]
    private Range m_NeutralRange;
    [SerializeField]
    private Sprite m_SignNeutral;
    [SerializeField]
    private Sprite m_SignNegative1;
    [SerializeField]
    private Sprite m_SignNegative2;
    #endregion

    #region Properties
    public VisitorHistoryEntryNew Entry { get; private set; }
    #endregion

    [SerializeField]
    private Button m_Target;

    [SerializeField]
    private ModelShark.TooltipTrigger m_Tooltip;

    public virtual void Inflate(VisitorHistoryEntryNew a_entry)
    {
        Entry = a_entry;
        UpdateSign();

        m_NameText.text = LocalizationUtils.GetTranslation(GetKey()) ?? "";

        // Listeners are cleared first because pooled lines are inflated again and would otherwise
        // pile up click handlers.
        m_Target.onClick.RemoveAllListeners();
        m_Target.onClick.AddListener(OnClickTarget);
    }

    void Update()
    {
        if (Entry == null)
            return;

        UpdateSign();

        // The sum reduces to EndTime. Dividing by the day length gives days, and the remainder
        // becomes hours. With 8-hour days and EndTime 20, that is 2.5 days, so days is 2 and hours
        // is 4, shown as day 3 and hour 4 plus DayStartHour.
        float totalTime = (Entry.StartTime + (Entry.EndTime - Entry.StartTime)) / Game.GameTimeMapping.DayLengthInHours;
        int days = Mathf.FloorToInt(totalTime);
        int hours = (int)((totalTime - days) * Game.GameTimeMapping.DayLengthInHours);

        days += 1;
        hours += Game.GameTimeMapping.DayStartHour;

        // Set the text
        m_DateText.text = Entry.IsOpen ? "-" : string.Format(LocalizationUtils.GetTranslation("COMMON_UNIT_DAY").ToUpper() + "{0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_HOUR").ToUpper() + "{1}", days, hours);
    }

    void OnClickTarget()
    {
        // Only slope entries have a click target; every other entry type ignores the click.
        if (Entry is VisitorHistoryEntrySlope)
            ZoomOnTarget((Entry as VisitorHistoryEntrySlope).Slope.BuildingController.GameElement.GetAspectOfType<BuildingTargetable>());
    }

    private void ZoomOnTarget(ITargetable a_target)
    {
        Interface.InterfaceService.ToTargetLock(a_target.GetCameraTarget());
    }

    void UpdateSign()
    {
        string _signs = "";
        float _total = 0;

        // Each need change adds one tooltip line, its colored value followed by the localized need
        // name, separated from the previous line by a newline, and adds its value to the total.
        foreach (EVisitorNeed need in Entry.Changes.Needs.Keys)
        {
            if (!string.IsNullOrEmpty(_signs))
                _signs += "\n";

            _signs += GetValueFormalized(Entry.Changes.Needs[need].Value);
            _signs += " " + LocalizationUtils.GetTranslation(VisitorNeedsUtils.GetNeedNameKey(need));

            _total += Entry.Changes.Needs[need].Value;
        }

        // The neutral range is checked before the sign, so small totals of either sign show as
        // neutral. A zero total outside that range leaves the previous sprite and color in place.
        if (m_NeutralRange.IsContain(_total))
            SetSign(m_SignNeutral, m_ColorNeutral);
        else if (_total > 0)
            SetSign(m_SignPositive1, m_ColorPositive);
        else if (_total < 0)
            SetSign(m_SignNegative1, m_ColorNegative);

        // display tooltip if there is visitors changes
        m_Tooltip.enabled = !string.IsNullOrEmpty(_signs);
        m_Tooltip.SetText("BodyText", _signs);
    }

    /// <summary>
    /// Formats a value with at most one decimal and a plus sign when positive, wrapped in a
    /// rich-text color tag. For example, 2.5 gives +2.5 in the positive color, -3 gives -3 in the
    /// negative color, and 0 gives 0 in the neutral color.
    /// </summary>
    string GetValueFormalized(float a_value)
    {
        string sign = "";
        string colorHtml = "";
        if (a_value == 0)
            colorHtml = ColorUtility.ToHtmlStringRGBA(m_ColorNeutral);
        else if (a_value < 0)
            colorHtml = ColorUtility.ToHtmlStringRGBA(m_ColorNegative);
        else if (a_value > 0)
            colorHtml = ColorUtility.ToHtmlStringRGBA(m_ColorPositive);

        if (a_value > 0)
            sign = "+";

        sign += string.Format("{0:0.#}", a_value);
        sign = string.Format("<color=#" + colorHtml + ">{0}</color>", sign);

        return sign;
    }

    void SetSign(Sprite a_sprite, Color a_color)
    {
        m_SignImage.sprite = a_sprite;
        m_SignImage.color = a_color;
    }

    string GetKey()
    {
        // Picks the localization key from the entry's runtime type. Slope and lift entries refine
        // the key by rating or lift type and fall back to a generic key. Unmatched entry types
        // return NOT IMPLEMENTED, which Inflate passes to the translator.
        switch (this.Entry)
        {
            case VisitorHistoryEntrySlope _e_sl:
                switch (_e_sl.Rating)
                {
                    case SlopeRating.Easy:
                        return "SELECTION_HISTORY_VISITOR_SLOPE_EASY";
                    case SlopeRating.Medium:
                        return "SELECTION_HISTORY_VISITOR_SLOPE_MEDIUM";
                    case SlopeRating.Hard:
                        return "SELECTION_HISTORY_VISITOR_SLOPE_HARD";
                    case SlopeRating.VeryHard:
                        return "SELECTION_HISTORY_VISITOR_SLOPE_VERY_HARD";
                }
                return "SELECTION_HISTORY_VISITOR_SLOPE";

            case VisitorHistoryEntryFallLight _:
                return "SELECTION_HISTORY_VISITOR_FALL_LIGHT";

            case VisitorHistoryEntryFallHard _:
                return "SELECTION_HISTORY_VISITOR_FALL_HARD";

            case VisitorHistoryEntryHealing _:
                return "SELECTION_HISTORY_VISITOR_HEAL";

            case VisitorHistoryEntryLift _e_l:

                switch (_e_l.Lift.Template.Type)
                {
                    case ELiftType.ChairLift:
                        return "SELECTION_HISTORY_VISITOR_LIFT_CHAIR";
                    case ELiftType.SurfaceLift:
                        return "SELECTION_HISTORY_VISITOR_LIFT_SURFACE";
                    case ELiftType.GondolaLift:
                        return "SELECTION_HISTORY_VISITOR_LIFT_GONDOLA";
                }
                return "SELECTION_HISTORY_VISITOR_LIFT";

            case VisitorHistoryEntryLiftQueue _:
                return "SELECTION_HISTORY_VISITOR_LIFT_QUEUE";

            case VisitorHistoryEntryService _:
                return "SELECTION_HISTORY_VISITOR_SERVICE";

        }

        return "NOT IMPLEMENTED";
    }
}
