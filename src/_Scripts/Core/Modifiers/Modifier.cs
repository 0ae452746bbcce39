/*
 * Serializable data for one modifier: the slot it targets, the amount it adds, and the category
 * types it applies to.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Modifier
{
    [TitleGroup("Modifier")]
    [ValueDropdown("GetAllSlots")]
    public ModifierSlot Slot;

    /// <summary>
    /// Scans every loaded assembly for types assignable to IModifiableCategory, including the
    /// interface itself, to fill the Categories dropdown.
    /// </summary>
    public IEnumerable<Type> GetAllTypes()
    {
        var rootType = typeof(IModifiableCategory);
        return AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes()).Where(p => rootType.IsAssignableFrom(p));
    }
    public float Value = 1.0f;

    [TitleGroup("Category")]
    [ValueDropdown(nameof(GetAllTypes))]
    public List<Type> Categories = new List<Type>();

}
