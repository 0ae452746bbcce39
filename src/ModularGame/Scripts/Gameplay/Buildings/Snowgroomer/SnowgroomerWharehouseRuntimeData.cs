/*
 * Combines a warehouse template's base values with its live modifier values to give effective
 * stats. It also relays any modifier change as OnValueChanged, passing the owning script. The
 * constructor subscribes to the OnChange of every modifier, and the finalizer removes those
 * subscriptions.
 */
using System;
using UnityEngine;
using SpiritLand.BuildingSystem;

public class SnowgroomerWharehouseRuntimeData
{
    public SnowgroomerWharehouseScript Reference { get; private set; }
    public WorkAgentBuildingModifiers Modifiers { get; private set; }
    public SnowgroomerWharehouseTemplateAsset Template { get; private set; }

    public Action<SnowgroomerWharehouseScript> OnValueChanged;

    public SnowgroomerWharehouseRuntimeData(SnowgroomerWharehouseScript a_reference, SnowgroomerWharehouseTemplateAsset a_template, WorkAgentBuildingModifiers a_modifiers)
    {
        Reference = a_reference;
        Template = a_template;
        Modifiers = a_modifiers;

        foreach (BuildingModifierValue modifier in Modifiers.GetAllBuildingModifiers())
        {
            modifier.OnChange += OnModifierValueChanged;
        }
    }

    ~SnowgroomerWharehouseRuntimeData()
    {
        foreach (BuildingModifierValue modifier in Modifiers.GetAllBuildingModifiers())
        {
            modifier.OnChange -= OnModifierValueChanged;
        }
    }

    private void OnModifierValueChanged(IModifierValue a_target)
    {
        OnValueChanged?.Invoke(Reference);
    }

    /// <summary>
    /// Each float stat is base plus modifier, clamped at 0. For example, a WorkSpeedPerMeter of 100
    /// with a modifier of -120 gives 0.
    /// </summary>
    public float WorkSpeed
    {
        get { return (Mathf.Max(Template.WorkSpeedPerMeter + Modifiers.WorkSpeed.Value, 0)); }
    }

    public float MoveSpeed
    {
        get { return (Mathf.Max(Template.MoveSpeed + Modifiers.MoveSpeed.Value, 0)); }
    }

    public float Autonomy
    {
        get { return (Mathf.Max(Template.Autonomy + Modifiers.Autonomy.Value, 0)); }
    }

    /// <summary>
    /// The modifier is rounded up and the result floored at 1. For example, base 1 with -0.5 gives
    /// 1 + 0 = 1, and with -2 gives max(-1, 1) = 1.
    /// </summary>
    public int AgentsCount
    {
        get { return (Mathf.Max(Template.SnowgroomerCount + Mathf.CeilToInt(Modifiers.AgentsCount.Value), 1)); }
    }

    /// <summary>
    /// The modifier is rounded down here instead. On base 2, a modifier of 1.9 gives 3, while -0.5
    /// gives 2 - 1 = 1.
    /// </summary>
    public int WorkersCount
    {
        get { return (Mathf.Max(Template.WorkerCount + Mathf.FloorToInt(Modifiers.WorkersCount.Value), 1)); }
    }
}
