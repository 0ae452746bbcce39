/*
 * One effect of an upgrade: an amount added to a building's value for the chosen slot while the
 * upgrade is active.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

namespace SpiritLand.BuildingSystem
{
    [Serializable]
    public class BuildingUpgradeModifier
    {
        [TitleGroup("Modifier")]
        [ValueDropdown("GetAllSlots")]
        public ModifierSlot Slot;
        /// <summary>
        /// Added as is to the slot's base value by BuildingModifierValue; the default is 1.
        /// </summary>
        public float Value = 1;

    }
}
