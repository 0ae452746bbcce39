/*
 * Combines a lodge template's base stats with live building modifiers into effective values.
 * Speeds and autonomy are clamped at zero, and counts are raised to at least one. The constructor
 * subscribes to every modifier from GetAllBuildingModifiers and relays each change as
 * OnValueChanged, which carries the owning lodge script. The finalizer removes those
 * subscriptions.
 */
using System;
using UnityEngine;
using SpiritLand.BuildingSystem;

/// <summary>
/// Holds the computed stats of a constructor lodge
/// </summary>
public class ConstructorLodgeRuntimeData
{
    //Callbacks
    public Action<ConstructorLodgeScript> OnValueChanged;

    //Properties
    public ConstructorLodgeScript Reference
    {
        get;
        private set;
    }
    public WorkAgentBuildingModifiers Modifiers
    {
        get;
        private set;
    }
    public ConstructorLodgeTemplateAsset Template
    {
        get;
        private set;
    }


    /// <summary>
    /// Calculate the total speed
    /// </summary>
    public float WorkSpeed
    {
        get
        {
            float totalSpeed = (Template.WorkSpeed + Modifiers.WorkSpeed.Value);
            // Negative totals are clamped: a template speed of 1 with a modifier of -1.5 gives
            // -0.5, which is reported as 0.
            return totalSpeed < 0 ? 0 : totalSpeed;
        }
    }

    /// <summary>
    /// Calculate the total speed
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            float totalSpeed = (Template.MoveSpeed + Modifiers.MoveSpeed.Value);
            return totalSpeed < 0 ? 0 : totalSpeed;
        }
    }

    /// <summary>
    /// Calculate the total autonomy
    /// </summary>
    public float Autonomy
    {
        get
        {
            // The local is named as a speed but holds the autonomy sum, with the same zero clamp.
            float totalSpeed = (Template.Autonomy + Modifiers.Autonomy.Value);
            return totalSpeed < 0 ? 0 : totalSpeed;
        }
    }

    /// <summary>
    /// Calculate the agent count
    /// </summary>
    public int AgentsCount
    {
        get
        {
            // The modifier is rounded up before adding. Template 1 with modifier 0.2 gives 1 + 1 =
            // 2. With -2.5 it gives 1 + (-2) = -1, which is raised to the minimum of 1.
            int agentsCount = (Template.ConstructorCount + Mathf.CeilToInt(Modifiers.AgentsCount.Value));
            return agentsCount >= 1 ? agentsCount : 1;
        }
    }

    /// <summary>
    /// Calculate the worker count
    /// </summary>
    public int WorkersCount
    {
        get
        {
            // Unlike agents, the worker modifier is rounded down. Template 2 with 0.9 stays 2, and
            // with -1.5 gives 2 + (-2) = 0, which is raised to 1.
            int workersCount = (Template.WorkerCount + Mathf.FloorToInt(Modifiers.WorkersCount.Value));
            return workersCount >= 1 ? workersCount : 1;
        }
    }

    //Constructor
    public ConstructorLodgeRuntimeData(ConstructorLodgeScript a_reference, ConstructorLodgeTemplateAsset a_template, WorkAgentBuildingModifiers a_modifiers)
    {
        Reference = a_reference;
        Template = a_template;
        Modifiers = a_modifiers;

        // Every modifier is hooked, so a change to any stat raises the same notification.
        foreach(BuildingModifierValue l_modifier in Modifiers.GetAllBuildingModifiers())
        {
            l_modifier.OnChange += OnModifierValueChanged;
        }
    }

    ~ConstructorLodgeRuntimeData()
    {
        foreach (BuildingModifierValue l_modifier in Modifiers.GetAllBuildingModifiers())
        {
            l_modifier.OnChange -= OnModifierValueChanged;
        }
    }

    /// <summary>
    /// Notify listeners when a modifier changes
    /// </summary>
    private void OnModifierValueChanged(IModifierValue a_target)
    {
        // The changed modifier is not forwarded. Listeners get only the lodge script and must
        // reread the computed properties.
        if(OnValueChanged != null)
        {
            OnValueChanged(Reference);
        }
    }

}
