/*
 * Creates one bound modifier value for each of the eight lift statistics and keeps each value
 * paired with the ModifierSlot it came from. CreateAndBind registers every value with a
 * ModifierBindingSystem for the target type T, and Unbind hands the same values back to a binder
 * to release them. GetAllBuildingModifiers yields the eight fields in a fixed order. Unbind, slot
 * lookup and the IModifiers enumeration all walk that sequence, so a new statistic must be added
 * to it or those three will skip it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SpiritLand.BuildingSystem;

[Serializable]
public class LiftModifiers : IBuildingModifiers
{
    /// <summary>
    /// Serialized slot configuration with one ModifierSlot per statistic. CreateAndBind reads each
    /// slot to build the matching BuildingModifierValue.
    /// </summary>
    [Serializable]
    public class LiftModifierSlots
    {
        public ModifierSlot Speed;
        public ModifierSlot MaxLength;
        public ModifierSlot MaxElevation;
        public ModifierSlot QualityLost;
        public ModifierSlot WorkersCount;
        public ModifierSlot Attractivness;
        public ModifierSlot Energy;
        public ModifierSlot Heat;
    }
    
    // Speed
    public BuildingModifierValue Speed;
    
    // MaxLength
    public BuildingModifierValue MaxLength;
    
    // MaxElevation
    public BuildingModifierValue MaxElevation;
    
    // QualityLost
    public BuildingModifierValue QualityLost;
    
    // WorkersCount
    public BuildingModifierValue WorkersCount;
    
    // Attractivness
    public BuildingModifierValue Attractivness;
    
    // Energy
    public BuildingModifierValue Energy;
    
    // Heat
    public BuildingModifierValue Heat;
    
    /// <summary>
    /// Binds eight values, one per slot, each registered against typeof(T). Each value is wrapped
    /// with its slot so GetModifier can find it later. Passing the result to Unbind releases these
    /// bindings.
    /// </summary>
    public static LiftModifiers CreateAndBind<T>(ModifierBindingSystem binder, LiftModifierSlots slots)
    {
        var targetType = typeof(T);
        
        return new LiftModifiers
        {
            Speed = new BuildingModifierValue(slots.Speed, binder.CreateAndBindValue(slots.Speed, targetType)),
            MaxLength = new BuildingModifierValue(slots.MaxLength, binder.CreateAndBindValue(slots.MaxLength, targetType)),
            MaxElevation = new BuildingModifierValue(slots.MaxElevation, binder.CreateAndBindValue(slots.MaxElevation, targetType)),
            QualityLost = new BuildingModifierValue(slots.QualityLost, binder.CreateAndBindValue(slots.QualityLost, targetType)),
            WorkersCount = new BuildingModifierValue(slots.WorkersCount, binder.CreateAndBindValue(slots.WorkersCount, targetType)),
            Attractivness = new BuildingModifierValue(slots.Attractivness, binder.CreateAndBindValue(slots.Attractivness, targetType)),
            Energy = new BuildingModifierValue(slots.Energy, binder.CreateAndBindValue(slots.Energy, targetType)),
            Heat = new BuildingModifierValue(slots.Heat, binder.CreateAndBindValue(slots.Heat, targetType)),
        };
    }


    /// <summary>
    /// Releases each value through its BindedModifier, walking the same eight fields that
    /// CreateAndBind filled.
    /// </summary>
    public void Unbind(ModifierBindingSystem binder)
    {
        foreach (var buildingModifier in GetAllBuildingModifiers())
        {
            binder.UnbindValue(buildingModifier.BindedModifier);
        }
    }

    /// <summary>
    /// Fixed order of the eight modifiers. GetModifier's first-match search and the IModifiers
    /// enumeration both follow it.
    /// </summary>
    public IEnumerable<BuildingModifierValue> GetAllBuildingModifiers()
    {
        yield return Speed;
        yield return MaxLength;
        yield return MaxElevation;
        yield return QualityLost;
        yield return WorkersCount;
        yield return Attractivness;
        yield return Energy;
        yield return Heat;
    }

    /// <summary>
    /// Linear search comparing slots with ==. If two fields share a slot, the one earlier in
    /// GetAllBuildingModifiers wins. A slot matching none of the eight returns null, so callers
    /// must check.
    /// </summary>
    public BuildingModifierValue GetModifier(ModifierSlot slot)
    {
        foreach (var buildingModifier in GetAllBuildingModifiers())
        {
            if (buildingModifier.Slot == slot)
                return buildingModifier;
        }

        return null;
    }

    /// <summary>
    /// Exposes the same eight values through IModifiers, typed as IModifierValue.
    /// </summary>
    IEnumerable<IModifierValue> IModifiers.GetAllModifiers()
    {
        return GetAllBuildingModifiers();
    }
    
}
