/*
 * Computes a visitor-need building's effective values by adding the bound modifier values to the
 * script's base configuration, and clamps several of the results. On construction it subscribes to
 * every modifier's change event. It relays each change as OnValueChanged, carrying the owning
 * script.
 */
using System.Linq;
using System;
using UnityEngine;

public class VisitorNeedRuntimeData
{
    public VisitorNeedBuildingScript Reference { get; private set; }

    public VisitorNeedBuildingModifiers Modifiers { get; private set; }

    public Action<VisitorNeedBuildingScript> OnValueChanged;

    /// <summary>
    /// Subscribes to all fourteen modifiers, so a change to any one of them raises OnValueChanged.
    /// </summary>
    public VisitorNeedRuntimeData(VisitorNeedBuildingScript a_reference, VisitorNeedBuildingModifiers a_modifiers)
    {
        Reference = a_reference;
        Modifiers = a_modifiers;

        foreach (var modifier in Modifiers.GetAllBuildingModifiers())
        {
            modifier.OnChange += OnModifierValueChanged;
        }
    }

    ~VisitorNeedRuntimeData()
    {
        foreach (var modifier in Modifiers.GetAllBuildingModifiers())
        {
            modifier.OnChange -= OnModifierValueChanged;
        }
    }

    void OnModifierValueChanged(IModifierValue a_value)
    {
        OnValueChanged?.Invoke(Reference);
    }

    public float Attractivness
    {
        get => Reference.BuildingController.Descriptor.AttractivnessValue + Modifiers.BuildingAttractivness.Value;
    }

    public float EfficiencyRatio => WorkerEfficiencyRatio;

    /// <summary>
    /// Filled slots divided by required workers: 1 of 2 filled gives 0.5.
    /// </summary>
    public float WorkerEfficiencyRatio
    {
        get
        {
            if (Reference.RuntimeData.WorkersCount == 0)
                return 1f;

            return (float)Reference.WorkSlots.WorkersCount / (float)Reference.RuntimeData.WorkersCount;
        }
    }

    /// <summary>
    /// The floor of the modifier is added, then the result is clamped to at least 1: base 2 with
    /// modifier -1.5 gives 2 + (-2) = 0, which is returned as 1.
    /// </summary>
    public int WorkersCount
    {
        get
        {
            int result = Reference.WorkersCount + Mathf.FloorToInt(Modifiers.WorkersCount.Value);

            return result < 1 ? 1 : result;
        }
    }

    /// <summary>
    /// Kept positive: base 1 with modifier -1 sums to 0, which is below 1e-6, so 1e-5 is returned
    /// instead.
    /// </summary>
    public float Duration
    {
        get
        {
            float result = Reference.Duration + Modifiers.Duration.Value;

            return result < 1e-6f ? 1e-5f : result;
        }
    }

    public float Capacity
    {
        get
        {
            float result = Reference.Capacity + Modifiers.Capacity.Value;

            return result < 0 ? 0 : result;
        }
    }

    public float Energy
    {
        get => Game.Data.VisitorsData.GetEnergyServiceGainData(Reference) + Modifiers.BuildingEnergy.Value;
    }

    /// <summary>
    /// Zero when no configured gain's Need equals a_need exactly; otherwise the gain plus that
    /// need's modifier, where GetModifier throws for any need it does not map.
    /// </summary>
    public float GetNeedValue(EVisitorNeed a_need)
    {
        float result = 0f;
        var need = Reference.VisitorNeeds.FirstOrDefault(x => x.Need == a_need);
        if (need != null)
        { 
            result += need.Value;
            result += Modifiers.GetModifier(a_need).Value;
        }

        return result;
    }

    public bool IsOpen => string.IsNullOrEmpty(ClosedReason);

    /// <summary>
    /// An empty string means open; the only reason produced is a localization key for zero worker
    /// efficiency.
    /// </summary>
    public string ClosedReason
    {
        get
        {
            if (WorkerEfficiencyRatio == 0f)
            {
                return "COMMON_OPEN_STATUS_NO_WORKER";
            }

            return "";
        }
    }
}
