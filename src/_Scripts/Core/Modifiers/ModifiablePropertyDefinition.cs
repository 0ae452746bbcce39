/*
 * Serializable pairing of a ModifierSlot with a default value, zero unless set.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public class ModifiablePropertyDefinition
{
    public ModifierSlot Slot;
    public float DefaultValue = 0.0f;
}
