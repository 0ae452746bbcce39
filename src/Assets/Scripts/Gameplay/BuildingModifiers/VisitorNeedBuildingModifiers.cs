/*
 * Holds one bound modifier value per building statistic and visitor need for a visitor-need
 * building, fourteen in all. CreateAndBind takes a slot set from game data and asks the binder for
 * one value per slot under the building's category, pairing each slot with its value. Unbind hands
 * every one of those values back to the binder it is given. Lookups go either by visitor need, for
 * the nine need entries, or by slot, by scanning GetAllBuildingModifiers. The runtime data also
 * walks that sequence to subscribe to every change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SpiritLand.BuildingSystem;

public class VisitorNeedBuildingModifiers : IBuildingModifiers, IModifiers
{
    /// <summary>
    /// Slot descriptors, one per field of the outer class with the same name; CreateAndBind reads
    /// every one of them and passes each straight to the binder.
    /// </summary>
    public class VisitorNeedBuildingModifierSlots
    {
        public ModifierSlot WorkersCount;
        public ModifierSlot Capacity;
        public ModifierSlot Duration;
        public ModifierSlot BuildingAttractivness;
        public ModifierSlot BuildingEnergy;
        public ModifierSlot Challenge;
        public ModifierSlot Endurance;
        public ModifierSlot Exploration;
        public ModifierSlot Energy;
        public ModifierSlot Food;
        public ModifierSlot Heat;
        public ModifierSlot Security;
        public ModifierSlot Frequentation;
        public ModifierSlot Attractivness;
    }

    /// <summary>
    /// Each value keeps the slot it was created from, which GetModifier(ModifierSlot) compares
    /// against, and the binder-created modifier that Unbind releases.
    /// </summary>
    public BuildingModifierValue WorkersCount;
    public BuildingModifierValue Capacity;
    public BuildingModifierValue Duration;
    public BuildingModifierValue BuildingAttractivness;
    public BuildingModifierValue BuildingEnergy;
    public BuildingModifierValue Challenge;
    public BuildingModifierValue Endurance;
    public BuildingModifierValue Exploration;
    public BuildingModifierValue Energy;
    public BuildingModifierValue Food;
    public BuildingModifierValue Heat;
    public BuildingModifierValue Security;
    public BuildingModifierValue Frequentation;
    public BuildingModifierValue Attractivness;

    /// <summary>
    /// Each of the fourteen slots is bound once under a_category, and the slot is stored next to
    /// its bound value; Unbind later releases these bindings through the binder passed to it.
    /// </summary>
    public static VisitorNeedBuildingModifiers CreateAndBind(Type a_category, ModifierBindingSystem binder, VisitorNeedBuildingModifierSlots slots)
    {
        var result = new VisitorNeedBuildingModifiers
        {
            WorkersCount =          new BuildingModifierValue(slots.WorkersCount,           binder.CreateAndBindValue(slots.WorkersCount, a_category)),
            Capacity =              new BuildingModifierValue(slots.Capacity,               binder.CreateAndBindValue(slots.Capacity, a_category)),
            Duration =              new BuildingModifierValue(slots.Duration,               binder.CreateAndBindValue(slots.Duration, a_category)),
            BuildingAttractivness = new BuildingModifierValue(slots.BuildingAttractivness,  binder.CreateAndBindValue(slots.BuildingAttractivness, a_category)),
            BuildingEnergy =        new BuildingModifierValue(slots.BuildingEnergy,         binder.CreateAndBindValue(slots.BuildingEnergy, a_category)),
            Challenge =             new BuildingModifierValue(slots.Challenge,              binder.CreateAndBindValue(slots.Challenge, a_category)),
            Endurance =             new BuildingModifierValue(slots.Endurance,              binder.CreateAndBindValue(slots.Endurance, a_category)),
            Exploration =           new BuildingModifierValue(slots.Exploration,            binder.CreateAndBindValue(slots.Exploration, a_category)),
            Energy =                new BuildingModifierValue(slots.Energy,                 binder.CreateAndBindValue(slots.Energy, a_category)),
            Food =                  new BuildingModifierValue(slots.Food,                   binder.CreateAndBindValue(slots.Food, a_category)),
            Heat =                  new BuildingModifierValue(slots.Heat,                   binder.CreateAndBindValue(slots.Heat, a_category)),
            Security =              new BuildingModifierValue(slots.Security,               binder.CreateAndBindValue(slots.Security, a_category)),
            Frequentation =         new BuildingModifierValue(slots.Frequentation,          binder.CreateAndBindValue(slots.Frequentation, a_category)),
            Attractivness =         new BuildingModifierValue(slots.Attractivness,          binder.CreateAndBindValue(slots.Attractivness, a_category)),
        };

        return result;
    }

    /// <summary>
    /// Releases the BindedModifier of all fourteen values; the values themselves stay in the fields
    /// afterwards.
    /// </summary>
    public void Unbind(ModifierBindingSystem binder)
    {
        foreach (var modifier in GetAllBuildingModifiers())
        {
            binder.UnbindValue(modifier.BindedModifier);
        }
    }

    /// <summary>
    /// Maps a single visitor need to its value; only the nine need kinds listed below are covered,
    /// and any other value reaches the default case and throws.
    /// </summary>
    public IModifierValue GetModifier(EVisitorNeed a_need)
    {
        switch (a_need)
        {
            // Written first, the default case still only runs when none of the listed needs
            // matches.
            default:
                throw new Exception(string.Format("There is no modifier implemented on VisitorNeedBuilding for type {0}", a_need));
            case EVisitorNeed.Challenge:
                return Challenge;
            case EVisitorNeed.Endurance:
                return Endurance;
            case EVisitorNeed.Exploration:
                return Exploration;
            case EVisitorNeed.Energy:
                return Energy;
            case EVisitorNeed.Food:
                return Food;
            case EVisitorNeed.Heat:
                return Heat;
            case EVisitorNeed.Security:
                return Security;
            case EVisitorNeed.Frequentation:
                return Frequentation;
            case EVisitorNeed.Attractivness:
                return Attractivness;
        }
    }

    /// <summary>
    /// Yields all fourteen values in declaration order; the first five are building statistics and
    /// have no entry in GetModifier(EVisitorNeed).
    /// </summary>
    public IEnumerable<BuildingModifierValue> GetAllBuildingModifiers()
    {
        yield return WorkersCount;
        yield return Capacity;
        yield return Duration;
        yield return BuildingAttractivness;
        yield return BuildingEnergy;
        yield return Challenge;
        yield return Endurance;
        yield return Exploration;
        yield return Energy;
        yield return Food;
        yield return Heat;
        yield return Security;
        yield return Frequentation;
        yield return Attractivness;
    }

    /// <summary>
    /// Linear scan in that same order, returning the first value whose slot compares equal, or null
    /// when the slot belongs to none of them.
    /// </summary>
    public BuildingModifierValue GetModifier(ModifierSlot slot)
    {
        foreach (var modifier in GetAllBuildingModifiers())
        {
            if (modifier.Slot == slot)
            {
                return modifier;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns the same sequence typed as IModifierValue, which IEnumerable covariance allows
    /// without copying.
    /// </summary>
    public IEnumerable<IModifierValue> GetAllModifiers()
    {
        return GetAllBuildingModifiers();
    }
}
