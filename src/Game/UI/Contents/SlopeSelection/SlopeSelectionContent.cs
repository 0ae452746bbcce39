/*
 * Fills the slope selection panel with fixed slope facts (width, length, steepness), a difficulty
 * composition bar, the rating picker and the maintenance controls. Build also wires the controls'
 * callbacks back to the slope and its DurabilityAspect. Update refreshes the changing values every
 * frame: quality, current rating, attendance and open status. OnSelection fetches the cheat key
 * control that Update polls, so it has to run before Update does. Selection and deselection also
 * switch the slope's audio focus on and off.
 */
using System;
using System.Linq;
using I2.Loc;
using UnityEngine;
#nullable enable

public class SlopeSelectionContent : BuildingSelectionContent
{
    /// <summary>
    /// Pairs an icon with a description; Description starts as an empty string rather than null.
    /// </summary>
    public class SnowgroomerStateData
    {
        public Sprite? Icon;
        public string Description = "";
    }

    [Header("General")]
    [SerializeField] private SelectionOpenWidget m_OpenWidget;

    [Header("Difficulty")]
    [SerializeField] private SelectionSlopeCompositionWidget m_Composition;
    [SerializeField] private SelectionSlopeRatingsWidget m_Ratings;
    [SerializeField] private SelectionSlopeRatingIndicatorWidget m_RatingIndicator;
    
    [Header("Indicators")]
    [SerializeField] private SelectionLineGaugeTextWidget m_Attendance;
    [SerializeField] private SelectionLineGaugeWidget m_Quality;
    [SerializeField] private SelectionSlopeQualityNeededWidget m_QualityNeeded;
    [SerializeField] private SelectionSlopePrioritiesWidget m_Priorities;
    [SerializeField] private SlopeSelectionStateWidget m_StateWidget;
    
    [Header("infos")]
    [SerializeField] private SelectionLineTextWidget m_Width;
    [SerializeField] private SelectionLineTextWidget m_Length;
    [SerializeField] private SelectionLineTextWidget m_SteepnessMax;
    [SerializeField] private SelectionLineTextWidget m_SteepnessMin;
    [SerializeField] private SelectionLineTextWidget m_Steepness;

    /// <summary>
    /// Set in OnSelection and polled in every Update.
    /// </summary>
    private InputKeyCombiner m_MaintenanceCheatButton;
    private DurabilityAspect m_durabilityAspect;

    public Slope Slope => SlopeScript.Slope;
    /// <summary>
    /// The as cast yields null if the building's script is not a SlopeScript.
    /// </summary>
    public SlopeScript SlopeScript => BuildingController.Script as SlopeScript;
    
    public override GameObject GameObject => gameObject;

    public override void OnSelection()
    {
        m_durabilityAspect = Slope.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>();
        m_MaintenanceCheatButton = Core.InputManager.GetKeyControls(EInputType.CheatForceMaintenance);
        Slope.SetAudioFocus(true);
        base.OnSelection();
    }

    public override void Build()
    {
        base.Build();
        // Width is the sum of the left and right widths at the first geometry sample, rounded to
        // whole meters.
        m_Width.Inflate(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), Slope.CreationController.Geometry.LeftWidth[0] + Slope.CreationController.Geometry.RightWidth[0]));
        m_Length.Inflate(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_METER"), Slope.GameplayData.Length));
        // Average steepness is the end-to-end drop over the slope length; for example, a 100 m
        // drop over 400 m gives atan2(100, 400) ≈ 14°.
        float steepness = (float)Math.Atan2(Math.Abs( Slope.GeometryData.RawElevation.First().y - Slope.GeometryData.RawElevation.Last().y),Slope.GameplayData.Length) * Mathf.Rad2Deg;
        m_Steepness.Inflate(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_DEGREE"), steepness));
        // Maximum and minimum of the per-point local angles.
        m_SteepnessMax.Inflate(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_DEGREE"), Slope.GameplayData.PointsNew.Max(p => p.LocalSlopeAngle)));
        m_SteepnessMin.Inflate(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_DEGREE"), Slope.GameplayData.PointsNew.Min(p => p.LocalSlopeAngle)));
        // DensityRatio is shown as a percentage on a 0–100 gauge.
        m_Attendance.Inflate(0, 100, Slope.GameplayData.DensityRatio * 100);
        m_Priorities.Inflate(Game.Data.SlopeData.Priorities, SlopeScript.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().Priority);
        // Writes the chosen priority value straight back to the DurabilityAspect.
        m_Priorities.OnPrioritySelectedCallback = (priority) =>
        {
            SlopeScript.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().Priority = priority;
        };
        
        // Counts the points per difficulty rating, each point weighing 1, with entries ordered by
        // the first point of each rating. For example, 7 points of one rating and 3 of another
        // draw 70% and 30% segments.
        SelectionSlopeCompositionWidget.SelectionSlopeCompositionData[] data = new SelectionSlopeCompositionWidget.SelectionSlopeCompositionData [] {};
        var list = data.ToList();
        foreach (SlopeGameplayDataPoint point in Slope.GameplayData.PointsNew)
        {
            var RatingFromAngle = Game.Data.SlopeData.SlopeRatingFromAngle(point.LocalSlopeAngle);
            var l = list.Find(x => x.Rating == RatingFromAngle);
            if (l == null)
            {
                l = new()
                {
                    Rating = RatingFromAngle
                };
                list.Add(l);
            }

            l.Weight++;
        }

        m_Composition.Inflate(list.ToArray());
        
        // The picker shows the player-selected rating, while the indicator below shows the current
        // one.
        m_Ratings.Inflate(Slope.GameplayData.SelectedRating);
        
        m_Ratings.OnRatingSelectedCallback = (rating) =>
        {
            Slope.SetSelectedRating(rating);
        };
        // The indicator is flagged when the current rating differs from the default.
        m_RatingIndicator.Inflate(Slope.GameplayData.CurrentRating, Slope.GameplayData.CurrentRating != Slope.GameplayData.DefaultRating);
        m_Quality.Inflate(0, 100, SlopeScript.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().DurabilityPercent);
        // The normalized repair target (0–1) is scaled to the 0–100 slider. The callback divides
        // back, so 75 becomes 0.75, and it also copies the level's InterventionValueNormalized.
        m_QualityNeeded.Inflate(Game.Data.SlopeData.Qualities, SlopeScript.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().RepairTargetNormalized * 100f);
        m_QualityNeeded.OnQualityChangeCallback = (quality) =>
        {
            SlopeScript.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().InterventionNormalized = quality.Data.InterventionValueNormalized;
            SlopeScript.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().RepairTargetNormalized = quality.Data.Range.MaxValue / 100f;
        };
        
        m_StateWidget.Inflate(Slope);
    }

    private void Update()
    {
        // The cheat key passes -0.2 to Repair.
        if (m_MaintenanceCheatButton.GetKeyDown())
        {
            Slope.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().Repair(-0.2f);
        }
        m_Quality.Inflate(0, 100, SlopeScript.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().DurabilityPercent);
        m_RatingIndicator.SetState(Slope.GameplayData.CurrentRating, Slope.GameplayData.CurrentRating != Slope.GameplayData.DefaultRating);
        m_Attendance.SetValue(Slope.GameplayData.DensityRatio * 100);

        string d = "";
        // The status key is set only when the entry or exit is unconnected.
        if (!Slope.IsEntryConnected || !Slope.IsExitConnected)
        {
            d = "COMMON_OPEN_STATUS_NOT_CONNECTED";
        }
        m_OpenWidget.SetStatus(Slope.GameplayData.IsOpen, d);
    }

    public override void OnDeselection()
    {
        // Base deselection runs first, then the audio focus is released.
        base.OnDeselection();
        Slope.SetAudioFocus(false);
    }
}
