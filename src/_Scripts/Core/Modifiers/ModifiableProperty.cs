/*
 * Serializable holder for one IModifierValue, such as a ModifierList.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public class ModifiableProperty
{
    public IModifierValue ModifierValue;
}
