/*
 * Fills a lift's selection panel with its open state, damage, attendance, durability, priorities,
 * modifiers and characteristics, and keeps part of it live. OnSelection caches the durability
 * aspect and the maintenance cheat keys, and subscribes to the lift's runtime data changes so that
 * each change rebuilds the whole panel through Build. OnDeselection removes that subscription.
 * Build inflates every widget, while Update refreshes attendance, durability, quality loss,
 * delivery and the open status every frame.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LiftSelectionContent : BuildingSelectionContent
{
    [Header("Config")]
    [SerializeField]
    Color PositiveColor = new Color(1f, 1f, 1f, 1f);
    [SerializeField]
    Color NegativeColor = new Color(1f, 1f, 1f, 1f);

    [Header("General")]
    [SerializeField]
    private SelectionOpenWidget m_OpenWidget;
    


    [Header("Indicators")]
    [SerializeField]
    private SelectionLineGaugeTextWidget m_AttendanceText; 
    [SerializeField]
    private SelectionLineGaugeWidget m_QualityText; 
    [SerializeField]
    private SelectionLiftPrioritiesWidget m_Priorities;
    [SerializeField]
    private LiftSelectionDamageWidget m_DamageWidget; 
    [SerializeField]
    private LiftSelectionStateWidget m_StateWidget;

    [Header("Modules")]
    [SerializeField]
    private SelectionLineIconTextWidget m_ModuleModel; 
    [SerializeField]
    private Transform m_ModulesRoot;

    [Header("Caracteristics")]
    [SerializeField]
    private SelectionLineTextWidget m_SteepnessText;
    [SerializeField]
    private SelectionLineTextWidget m_LengthText;
    [SerializeField]
    private SelectionLineTextWidget m_QualityDecreaseText;
    [SerializeField]
    private SelectionLineTextWidget m_SpeedText;
    [SerializeField]
    private SelectionLineTextWidget m_SeatsText;
    [SerializeField]
    private SelectionLineTextWidget m_DeliveryText;
    [SerializeField]
    private SelectionLineTextWidget m_AttractivnessText;
    [SerializeField]
    private SelectionLineTextWidget m_HeatText;
    [SerializeField]
    private SelectionLineTextWidget m_EnergyText;

    [Header("Modifers")]
    [SerializeField]
    private SelectionUpgradesPassivesWidget m_UpgradesPassivesWidget;

    
    private InputKeyCombiner m_MaintenanceCheatButton;
    private DurabilityAspect m_durabilityAspect;

    /// <summary>
    /// The "as" cast yields null when the selected building's script is not a lift, so Lift and
    /// every widget built from it assume a lift is selected.
    /// </summary>
    public LiftScript LiftScript => (BuildingController.Script as LiftScript);
    public Lift Lift => LiftScript.Lift;
    public override GameObject GameObject => gameObject;
    public override string Type => BuildingController.Descriptor.NameLocalized;
    public override Sprite Thubmnail => BuildingController.Descriptor.Thumbnail;

    public override void OnSelection()
    {
        m_MaintenanceCheatButton = Core.InputManager.GetKeyControls(EInputType.CheatForceMaintenance);
        // Cached here because Update reads it every frame without fetching it again.
        m_durabilityAspect = Lift.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>();

        // Paired with the removal in OnDeselection; without that removal a closed panel would keep
        // rebuilding on this lift's changes.
        LiftScript.RuntimeData.OnValueChanged += OnModifiersChanged;
        
        base.OnSelection();
    }

    public override void OnDeselection()
    {
        base.OnDeselection();
        
        LiftScript.RuntimeData.OnValueChanged -= OnModifiersChanged;
        
    }

    private void OnModifiersChanged(LiftScript a_reference)
    {
        Build();
    }

    public override void Build()
    {
        base.Build();

        m_OpenWidget.Inflate(Lift.GameplayData.IsOpen);
        m_DamageWidget.Inflate(Lift);
        // The attendance gauge runs from zero to the lift's maximum, and durability is a
        // percentage, so its gauge is fixed at 0 to 100.
        m_AttendanceText.Inflate (0.0f, Lift.GameplayData.MaxAttendance, Lift.GameplayData.CurrentAttendance);
        m_QualityText.Inflate (0.0f, 100.0f, m_durabilityAspect.DurabilityPercent);

        // The "0" format rounds to a whole number, so a length of 152.6 shows as 153 followed by
        // the translated meter unit; the second argument stays empty.
        m_LengthText.Inflate($"{Lift.GameplayData.Length:0} {LocalizationUtils.GetTranslation("COMMON_UNIT_METER")}", "");
        // Shows up to three decimals with trailing zeros dropped, so 0.12345 becomes 0.123 and 0.5
        // stays 0.5.
        m_QualityDecreaseText.Inflate($"{Lift.RuntimeData.QualityLostPerHour:0.###}", "");
        m_SteepnessText.Inflate($"{Lift.GameplayData.Steepness:0} {LocalizationUtils.GetTranslation("COMMON_UNIT_DEGREE")}", "");
        m_SpeedText.Inflate($"{Lift.RuntimeData.Speed:0} {LocalizationUtils.GetTranslation("COMMON_UNIT_METER_PER_HOUR")}", "");
        // The seat count comes from the template's vehicle seat array, not from runtime data.
        m_SeatsText.Inflate($"{Lift.Template.Vehicle.Seats.Length:0} {LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER")}", "");
        m_DeliveryText.Inflate($"{Lift.GameplayData.BaseCapacityPerHour:0} {LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER_PER_HOUR")}", "");
        m_AttractivnessText.Inflate (ValueFormater.FormatWithColor(Lift.RuntimeData.Attractivness, "{0:0.####}"), "");
        m_HeatText.Inflate (ValueFormater.FormatWithColor(Lift.RuntimeData.Heat, "{0:0.####}"), "");
        m_EnergyText.Inflate (ValueFormater.FormatWithColor(Lift.RuntimeData.Energy, "{0:0.####}"), "");

        // The callback is assigned, not added, so each rebuild replaces the previous one; a picked
        // priority is written straight to the durability aspect.
        m_Priorities.Inflate(Game.Data.LiftData.Priorities, Lift.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().Priority);
        m_Priorities.OnPrioritySelectedCallback = (int priority) => Lift.BuildingController.GameElement.GetAspectOfType<DurabilityAspect>().Priority = priority;
        
        m_UpgradesPassivesWidget.Inflate(Lift.Modifiers);
        
        m_StateWidget.Inflate(Lift);
    }

    void Update()
    {
        m_AttendanceText.SetValue(Lift.GameplayData.CurrentAttendance);
        m_QualityText.SetValue(m_durabilityAspect.DurabilityPercent);

        // Only these values are refreshed each frame; the other characteristics change on screen
        // only when Build runs again.
        m_QualityDecreaseText.SetValueKey($"{Lift.RuntimeData.QualityLostPerHour:0.###}");
        m_DeliveryText.SetValueKey($"{Lift.GameplayData.BaseCapacityPerHour:0} {LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER_PER_HOUR")}");

        
        var statusText = "";

        // When the lift is closed, the first matching reason wins: a missing entry or exit
        // connection, then no worker, then a damage that closes the lift. Any other closed case,
        // and an open lift, leave the key empty.
        if (!Lift.GameplayData.IsOpen)
        {
            if (!Lift.IsEntryConnected || !Lift.IsExitConnected)
            {
                statusText = "COMMON_OPEN_STATUS_NOT_CONNECTED";
            }
            else if (Lift.GameplayData.WorkerEfficiencyRatio == 0)
            {
                statusText = "COMMON_OPEN_STATUS_NO_WORKER";
            }
            else if (Lift.GameplayData.CurrentDamage != null && Lift.GameplayData.CurrentDamage.IsLiftClosed)
            {
                statusText = "SELECTION_LIFT_OPEN_STATUS_DAMAGE_CLOSED";
            }
            

        }

        m_OpenWidget.SetStatus(Lift.GameplayData.IsOpen, statusText);

        // The cheat passes 200 to the durability aspect's Update and applies a damage drawn from
        // the template's list. The integer Random.Range excludes its upper bound, so the index
        // stays between 0 and Length minus one.
        if (m_MaintenanceCheatButton.GetKeyDown())
        {
            m_durabilityAspect.Update(200);
            Lift.SetCurrentDamage(Lift.Template.Damages [Random.Range (0, Lift.Template.Damages.Length)].Damage);
        }

    }
}
