/*
 * Combines a workshop template with building modifiers to give the effective work speed, move
 * speed, autonomy, and agent and worker counts. Each value is computed fresh on every read. The
 * constructor subscribes to every building modifier, so any change raises OnValueChanged with the
 * owning workshop, and listeners use that to refresh. The finalizer removes those subscriptions.
 */
using System;
using UnityEngine;

public class MechanicWorkshopRuntimeData
{
    #region Members

    public Action<MechanicWorkshopScript> OnValueChanged;

    #endregion

    #region Properties

    public MechanicWorkshopScript Reference { get; private set; }
    public WorkAgentBuildingModifiers Modifiers { get; private set; }
    public MechanicWorkshopTemplateAsset Template { get; private set; }

    /// <summary>
    /// Speeds and autonomy are the base value plus the modifier, clamped so they never go below 0.
    /// For example, a WorkSpeedPerMeter of 100 with a modifier of -120 gives 0.
    /// </summary>
    public float WorkSpeed
    {
        get
        {
            float val = Template.WorkSpeedPerMeter + Modifiers.WorkSpeed.Value;
            if (val < 0)
                return 0;
            return val;
        }
    }

    public float MoveSpeed
    {
        get
        {
            float val = Template.MoveSpeed + Modifiers.MoveSpeed.Value;
            if (val < 0)
                return 0;
            return val;
        }
    }

    public float Autonomy
    {
        get
        {
            float val = Template.Autonomy + Modifiers.Autonomy.Value;
            if (val < 0)
                return 0;
            return val;
        }
    }

    public int AgentsCount
    {
        get
        {
            // The modifier is rounded up and the result is at least 1, e.g. 2 + ceil(0.3) = 3,
            // while 2 + ceil(-5) = -3 is clamped to 1.
            int val = Template.MechanicCount + Mathf.CeilToInt(Modifiers.AgentsCount.Value);
            if (val < 1)
                return 1;
            return val;
        }
    }

    public int WorkersCount
    {
        get
        {
            // Unlike AgentsCount, the modifier is rounded down, so 2 + floor(-0.5) = 1. The result
            // is also never below 1.
            int val = Template.WorkerCount + Mathf.FloorToInt(Modifiers.WorkersCount.Value);
            if (val < 1)
                return 1;
            return val;
        }
    }
    #endregion

    public MechanicWorkshopRuntimeData(MechanicWorkshopScript a_reference, MechanicWorkshopTemplateAsset a_template,
        WorkAgentBuildingModifiers a_modifiers)
    {
        this.Reference = a_reference;
        this.Template = a_template;
        this.Modifiers = a_modifiers;

        // Execute when we change a value inside the modifer system
        foreach (IModifierValue mod in Modifiers.GetAllBuildingModifiers())
        {
            mod.OnChange += OnModifierValueChanged;
        }
    }
    ~MechanicWorkshopRuntimeData()
    {
        // Execute when we change a value inside the modifer system
        foreach (IModifierValue mod in Modifiers.GetAllBuildingModifiers())
        {
            mod.OnChange -= OnModifierValueChanged;
        }
    }

    #region Methods

    /// <summary>
    /// The changed modifier itself is not passed on; listeners only receive the workshop reference.
    /// </summary>
    private void OnModifierValueChanged(IModifierValue a_target)
    {
        if (OnValueChanged != null)
            OnValueChanged.Invoke(this.Reference);
    }

    #endregion
}
