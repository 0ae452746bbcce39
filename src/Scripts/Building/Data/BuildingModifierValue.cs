/*
 * A slot's value equals its bound base value plus the Value of every upgrade modifier added to it.
 * It is recomputed whenever the base changes or a modifier is added or removed, and each recompute
 * raises OnChange with this object.
 */
using System;
using System.Collections.Generic;
using SpiritLand.BuildingSystem;
using DORBEDEX;
using UnityEngine;

namespace SpiritLand.BuildingSystem
{

    public class BuildingModifierValue : IModifierValue
    {
        public class ExternalModifier
        {
            public float Value;
        }

        public float Value { get; protected set; }
        public ModifierSlot Slot { get; protected set; }

        public event Action<IModifierValue> OnChange;

        public IModifierValue BindedModifier { get; protected set; }

        List<BuildingUpgradeModifier> m_modifiers;

        /// <summary>
        /// Subscribes to the bound value before the first Recompute, so Value starts as the base
        /// value; that first OnChange has no listeners yet.
        /// </summary>
        public BuildingModifierValue(ModifierSlot slot, IModifierValue bindedModifier)
        {
            BindedModifier = bindedModifier;
            BindedModifier.OnChange += (IModifierValue target) =>
            {
                Recompute();
            };

            Slot = slot;
            Value = 0f;

            m_modifiers = new List<BuildingUpgradeModifier>();
            Recompute();
        }

        public void AddModifier(BuildingUpgradeModifier modifier)
        {
            m_modifiers.Add(modifier);
            Recompute();
        }

        public void RemoveModifier(BuildingUpgradeModifier modifier)
        {
            m_modifiers.SwapRemove(modifier);
            Recompute();
        }

        /// <summary>
        /// Rebuilt from scratch on each call rather than adjusted: base 2 with modifiers 1 and 0.5
        /// gives 3.5, and removing the 1 then gives 2.5.
        /// </summary>
        private void Recompute()
        {
            Value = BindedModifier.Value;
            foreach (var modifier in m_modifiers)
                Value += modifier.Value;

            OnChange?.Invoke(this);
        }

    }
}
