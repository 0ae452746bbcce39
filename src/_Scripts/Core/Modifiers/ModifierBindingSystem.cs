/*
 * Connects modifier values to the modifiers that affect them. Each binding records a value
 * together with its slot and category type. A modifier applies to a binding when both use the same
 * slot object and one of the modifier's category types is assignable from the binding's category.
 * BindValue checks the modifiers already registered, and AddModifier checks the bindings already
 * registered. A match is therefore applied whichever of the two is registered first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORBEDEX;

[Serializable]
public class ModifierBindingSystem
{
    /// <summary>
    /// Modifiers mirrors what was pushed into ModifierValue, which lets RemoveModifier find the
    /// bindings it must update.
    /// </summary>
    public class ModifiableBinding
    {
        public IModifierValue ModifierValue;
        public ModifierSlot Slot;
        public Type Category;
        public List<Modifier> Modifiers = new List<Modifier>();
    }

    public List<ModifiableBinding> m_bindings;
    public List<Modifier> m_modifiers;

    public ModifierBindingSystem()
    {
        m_bindings = new List<ModifiableBinding>();
        m_modifiers = new List<Modifier>();
    }


    public IModifierValue CreateAndBindValue(ModifierSlot slot, Type category)
    {
        var modifierList = new ModifierList();
        BindValue(modifierList, slot, category);
        return modifierList;
    }

    public void BindValue(IModifierValue value, ModifierSlot slot, Type category)
    {
        // A value that is already bound is ignored, so a second call with a different slot or
        // category changes nothing.
        if (m_bindings.Exists(b => b.ModifierValue == value))
        {
            return;
        }

        var modBinding = new ModifiableBinding();
        modBinding.ModifierValue = value;
        modBinding.Slot = slot;
        modBinding.Category = category;

        // check if a modifier can apply
        foreach (var modifier in m_modifiers)
        {
            if (modBinding.Slot != modifier.Slot)
                continue;

            if (IntersectCategoryTypes(modBinding.Category, modifier.Categories))
            {
                // The bound value must be a ModifierList; any other IModifierValue throws
                // InvalidCastException as soon as a modifier matches.
                modBinding.Modifiers.Add(modifier);
                ((ModifierList)modBinding.ModifierValue).AddModifier(modifier);
            }
        }

        m_bindings.Add(modBinding);
    }

    public void UnbindValue(IModifierValue value)
    {
        var existingBinding = m_bindings.FirstOrDefault(b => b.ModifierValue == value);
        if (existingBinding != null)
        {
            // Only the binding is removed; the ModifierList keeps the modifiers it has already
            // summed, so its Value does not change.
            m_bindings.SwapRemove(existingBinding);
        }
    }


    public void AddModifier(Modifier modifier)
    {
        // There is no duplicate check: adding the same modifier twice applies it twice to every
        // matching binding.
        m_modifiers.Add(modifier);

        foreach (var existingBinding in m_bindings.Where(b => b.Slot == modifier.Slot)
                                                  .Where(b => IntersectCategoryTypes(b.Category, modifier.Categories)))
        {
            existingBinding.Modifiers.Add(modifier);
            ((ModifierList)existingBinding.ModifierValue).AddModifier(modifier);
        }
    }

    public void RemoveModifier(Modifier modifier)
    {
        m_modifiers.Remove(modifier);
        foreach (var existingBinding in m_bindings)
        {
            if (existingBinding.Modifiers.Contains(modifier))
            {
                existingBinding.Modifiers.SwapRemove(modifier);
                ((ModifierList)existingBinding.ModifierValue).RemoveModifier(modifier);
            }
        }
    }

    /// <summary>
    /// A modifier filtered on an interface matches each binding whose category implements it; an
    /// empty filter list never matches.
    /// </summary>
    private static bool IntersectCategoryTypes(Type category, IEnumerable<Type> filterTypes)
    {
        foreach(var filterType in filterTypes)
        {
            if(filterType.IsAssignableFrom(category))
            {
                return true;
            }
        }

        return false;
    }
}
