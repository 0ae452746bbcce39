/*
 * Groups the six modifier values a work-agent building uses and binds each to a category through a
 * ModifierBindingSystem. CreateAndBind pairs each slot with a value the binder creates for that
 * category. Unbind walks the same values and hands each bound modifier back to the binder.
 * GetModifier looks a value up by slot, and GetAllModifiers exposes them all as IModifierValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SpiritLand.BuildingSystem;

public class WorkAgentBuildingModifiers : IBuildingModifiers
{
    /// <summary>
    /// Slot identifiers for CreateAndBind, which reads each field once to create the matching bound
    /// value.
    /// </summary>
    public class WorkAgentBuildingModifierSlots
    {
        public ModifierSlot Autonomy;
        public ModifierSlot MoveSpeed;
        public ModifierSlot WorkSpeed;
        
        public ModifierSlot AgentsCount;
        public ModifierSlot WorkersCount;

        public ModifierSlot Attractivness;
    }

    public BuildingModifierValue Autonomy;
    public BuildingModifierValue MoveSpeed;
    public BuildingModifierValue WorkSpeed;
    
    public BuildingModifierValue AgentsCount;
    public BuildingModifierValue WorkersCount;

    public BuildingModifierValue Attractivness;

    /// <summary>
    /// Pair this with a later Unbind on the same binder, which releases the BindedModifier of each
    /// of the six values created here.
    /// </summary>
    public static WorkAgentBuildingModifiers CreateAndBind(Type a_category, ModifierBindingSystem binder, WorkAgentBuildingModifierSlots slots)
    {
        WorkAgentBuildingModifiers result = new WorkAgentBuildingModifiers();

        result.Autonomy = new BuildingModifierValue(slots.Autonomy, binder.CreateAndBindValue(slots.Autonomy, a_category));
        result.MoveSpeed = new BuildingModifierValue(slots.MoveSpeed, binder.CreateAndBindValue(slots.MoveSpeed, a_category));
        result.WorkSpeed = new BuildingModifierValue(slots.WorkSpeed, binder.CreateAndBindValue(slots.WorkSpeed, a_category));
        result.AgentsCount = new BuildingModifierValue(slots.AgentsCount, binder.CreateAndBindValue(slots.AgentsCount, a_category));
        result.WorkersCount = new BuildingModifierValue(slots.WorkersCount, binder.CreateAndBindValue(slots.WorkersCount, a_category));
        result.Attractivness = new BuildingModifierValue(slots.Attractivness, binder.CreateAndBindValue(slots.Attractivness, a_category));

        return result;
    }

    public void Unbind(ModifierBindingSystem binder)
    {
        foreach (BuildingModifierValue value in GetAllBuildingModifiers())
        {
            binder.UnbindValue(value.BindedModifier);
        }
    }

    /// <summary>
    /// Yields the values in a fixed order. GetModifier, Unbind and GetAllModifiers all read this
    /// one sequence, so a new modifier field must be yielded here to take part in lookup and
    /// unbinding.
    /// </summary>
    public IEnumerable<BuildingModifierValue> GetAllBuildingModifiers()
    {
        yield return Autonomy;
        yield return MoveSpeed;
        yield return WorkSpeed;
        yield return AgentsCount;
        yield return WorkersCount;
        yield return Attractivness;
    }

    /// <summary>
    /// Linear search that compares slots with ==. Returns null when no value matches.
    /// </summary>
    public BuildingModifierValue GetModifier(ModifierSlot slot)
    {
        foreach (BuildingModifierValue modifier in GetAllBuildingModifiers())
        {
            if (modifier.Slot == slot)
            {
                return modifier;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the same sequence typed as IModifierValue, which relies on BuildingModifierValue
    /// implementing that interface.
    /// </summary>
    public IEnumerable<IModifierValue> GetAllModifiers()
    {
        return GetAllBuildingModifiers();
    }
}
