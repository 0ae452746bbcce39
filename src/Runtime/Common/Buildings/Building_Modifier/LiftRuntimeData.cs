/*
 * Works out a lift's live statistics by adding the bound modifier values to the template's base
 * values, recomputed on every property read rather than stored. The constructor subscribes to each
 * modifier's OnChange and relays any change as OnValueChanged, passing the lift reference. The
 * selection panel uses that event to rebuild itself. The finalizer removes those subscriptions
 * again.
 */
using System;
using UnityEngine;

public class LiftRuntimeData
{
    #region Events

    public Action<LiftScript> OnValueChanged;

    internal LiftTemplateAsset Template {get; private set;}
    internal LiftModifiers Modifiers {get; private set;}
    internal LiftScript Reference {get; private set;}



    public LiftRuntimeData(LiftScript a_reference, LiftTemplateAsset a_template, LiftModifiers a_modifiers)
    {
        Reference = a_reference;
        Template = a_template;
        Modifiers = a_modifiers;
        
        foreach (var buildingModifier in Modifiers.GetAllBuildingModifiers())
        {
            buildingModifier.OnChange += OnModifierValueChanged;    
        }
    }

    ~LiftRuntimeData()
    {
        foreach (var buildingModifier in Modifiers.GetAllBuildingModifiers())
        {
            buildingModifier.OnChange -= OnModifierValueChanged;
        }
    }

    private void OnModifierValueChanged(IModifierValue target)
    {
        OnValueChanged?.Invoke(Reference);
    }

    #endregion
    
    #region Properties

    /// <summary>
    /// Clamped so a negative modifier cannot make speed negative: template 5 with modifier -8 gives
    /// 0.
    /// </summary>
    public float Speed => Mathf.Max(Template.Speed + Modifiers.Speed.Value, 0.0f);

    /// <summary>
    /// Attendance ratio is scaled to a percentage (0.4 becomes 40) before the template's
    /// occupancy-range lookup, then the quality-loss modifier is added.
    /// </summary>
    public float QualityLostPerHour => Template.GetDecreaseQualityFromOccupency (
                                                            Reference.GameplayData.CurrentAttendancaRatio*100.0f)
                                                            + Modifiers.QualityLost.Value;

    public float MaxLength => Template.MaxLength + Modifiers.MaxLength.Value;

    /// <summary>
    /// The slope limit is raised or lowered by the MaxElevation modifier.
    /// </summary>
    public float MaxSlopeAngle => Template.MaxSlopeAngle + Modifiers.MaxElevation.Value;

    /// <summary>
    /// The modifier is floored before adding and the result is at least 1. Template 2 with modifier
    /// -1.5 gives 2 + -2 = 0, which is raised to 1.
    /// </summary>
    public int WorkersCount => Math.Max(Template.WorkerCount + Mathf.FloorToInt(Modifiers.WorkersCount.Value), 1);
    
    
    
    /// <summary>
    /// Energy and heat bases come from global visitor data keyed by this template, not from fields
    /// on the template itself.
    /// </summary>
    public float Energy => Game.Data.VisitorsData.GetEnergyLiftGainData(Template) + Modifiers.Energy.Value;
    
    public float Heat => Game.Data.VisitorsData.GetHeatLiftValue(Template) + Modifiers.Heat.Value;

    public float Attractivness => Reference.BuildingController.Descriptor.AttractivnessValue + Modifiers.Attractivness.Value;

    #endregion
}
