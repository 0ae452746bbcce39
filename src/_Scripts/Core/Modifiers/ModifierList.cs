/*
 * An IModifierValue whose Value is the sum of its modifiers' Value fields, recomputed after every
 * add or remove; OnChange is raised each time, even when the sum is unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORBEDEX;

public class ModifierList : IModifierValue
{
    public float Value { get; protected set; }
    public event Action<IModifierValue> OnChange;

    private List<Modifier> m_modifiers;

    public ModifierList()
    {
        Value = 0f;
        m_modifiers = new List<Modifier>();
    }

    public void AddModifier(Modifier modifier)
    {
        m_modifiers.Add(modifier);
        Recompute();
    }

    public void RemoveModifier(Modifier modifier)
    {
        m_modifiers.SwapRemove(modifier);
        Recompute();
    }

    /// <summary>
    /// For example, modifiers of 1.0 and 0.5 give 1.5, and an empty list gives 0.
    /// </summary>
    private void Recompute()
    {
        Value = 0.0f;
        foreach (var mod in m_modifiers)
        {
            Value += mod.Value;
        }

        if (OnChange != null)
            OnChange(this);
    }
}
