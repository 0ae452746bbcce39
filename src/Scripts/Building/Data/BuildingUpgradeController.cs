/*
 * Tracks, for one building, each upgrade it offers and whether it is Locked, Available or Active.
 * Availability follows the session's unlocked upgrades: the constructor subscribes to unlock and
 * removal notices, and these move upgrades between Locked and Available without touching Active
 * ones. Activate and Deactivate add or remove the upgrade's modifiers on the building's slot
 * values, so an upgrade changes the building's numbers only while it is Active.
 */
using System;
using System.Collections.Generic;
using SpiritLand.BuildingSystem;
using UnityEngine;
using DORBEDEX.Unity;

namespace SpiritLand.BuildingSystem
{
    public class BuildingUpgradeController : IGameElementAspect
    {
        public IGameElement Owner { get; set; }

        public enum UpgradeState
        {
            Locked,
            Available,
            Active
        }

        public Dictionary<BuildingUpgradeDefinition, UpgradeState> Upgrades;
        BuildingController m_building;

        /// <summary>
        /// Raised only by AddUpgrade, when an upgrade is added already unlocked; the unlock handler
        /// changes the state without raising it.
        /// </summary>
        public Action<BuildingUpgradeDefinition> OnNewUpgradeAvaible;

        public BuildingUpgradeController(BuildingController building)
        {
            m_building = building;

            Upgrades = new Dictionary<BuildingUpgradeDefinition, UpgradeState>();

            Game.GameplaySession.Upgrades.OnItemUnlocked += BuildingService_OnUpgradesChanged;
            Game.GameplaySession.Upgrades.OnItemRemoved += BuildingService_OnUpgradeRemoved;
        }

        /// <summary>
        /// Registers an upgrade with the state the session gives at that moment; adding one that is
        /// already present overwrites its state.
        /// </summary>
        public void AddUpgrade(BuildingUpgradeDefinition upgrade)
        {
            var upgradeStatus = UpgradeState.Locked;
            if (Game.GameplaySession.Upgrades.IsUnlocked(upgrade))
            {
                upgradeStatus = UpgradeState.Available;
                OnNewUpgradeAvaible?.Invoke(upgrade);
            }

            Upgrades[upgrade] = upgradeStatus;
        }

        /// <summary>
        /// Only a Locked upgrade that this building knows becomes Available; upgrades it never
        /// added are ignored.
        /// </summary>
        private void BuildingService_OnUpgradesChanged(BuildingUpgradeDefinition upgrade)
        {
            if (Upgrades.ContainsKey(upgrade) && Upgrades[upgrade] == UpgradeState.Locked)
                Upgrades[upgrade] = UpgradeState.Available;
        }

        /// <summary>
        /// Only Available goes back to Locked; an Active upgrade keeps its state and its modifiers
        /// when the session removes it.
        /// </summary>
        private void BuildingService_OnUpgradeRemoved(BuildingUpgradeDefinition upgrade)
        {
            if (Upgrades.ContainsKey(upgrade) && Upgrades[upgrade] == UpgradeState.Available)
                Upgrades[upgrade] = UpgradeState.Locked;
        }

        /// <summary>
        /// Does nothing for unknown or already Active upgrades, which keeps a modifier from being
        /// added twice. Any other known upgrade becomes Active, whether it is Locked or Available.
        /// Each modifier goes to the building's value for its slot, and slots the building has no
        /// value for are skipped.
        /// </summary>
        public void Activate(BuildingUpgradeDefinition upgrade)
        {
            if (!Upgrades.ContainsKey(upgrade))
                return;

            if (Upgrades[upgrade] == UpgradeState.Active)
                return;

            Upgrades[upgrade] = UpgradeState.Active;
            foreach (var modifier in upgrade.Modifiers)
            {
                var buildingModifier = m_building.BuildingRuntimeParameters.Modifiers.GetModifier(modifier.Slot);
                if (buildingModifier != null)
                    buildingModifier.AddModifier(modifier);
            }
        }

        /// <summary>
        /// The reverse of Activate. Only an Active upgrade is affected: it drops to Available or
        /// Locked depending on whether the session still has it unlocked, and then its modifiers
        /// are removed from the same slot values.
        /// </summary>
        public void Deactivate(BuildingUpgradeDefinition upgrade)
        {
            if (!Upgrades.ContainsKey(upgrade))
                return;

            if (Upgrades[upgrade] != UpgradeState.Active)
                return;

            if (Game.GameplaySession.Upgrades.IsUnlocked(upgrade))
                Upgrades[upgrade] = UpgradeState.Available;
            else
                Upgrades[upgrade] = UpgradeState.Locked;

            foreach (var modifier in upgrade.Modifiers)
            {
                var buildingModifier = m_building.BuildingRuntimeParameters.Modifiers.GetModifier(modifier.Slot);
                if (buildingModifier != null)
                    buildingModifier.RemoveModifier(modifier);
            }
        }
    }
}
