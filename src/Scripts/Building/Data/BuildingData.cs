/*
 * Project asset holding the building system's shared data: maintenance and service modifier slot
 * sets, construction priorities, placement materials, and the lists of building, upgrade and slot
 * assets that BuildingService searches by ID or Guid.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace SpiritLand.BuildingSystem
{
    [CreateAssetMenu(menuName = "Snowtopia/Gameplay/Building/Data",
        fileName = "Construction - Priority data - {Name}")]
    public class BuildingData : SerializedScriptableObject
    {
        [TitleGroup("Modifiers")]
        public WorkAgentBuildingModifiers.WorkAgentBuildingModifierSlots MaintenanceSlots;

        [TitleGroup("Modifiers")]
        public VisitorNeedBuildingModifiers.VisitorNeedBuildingModifierSlots ServiceSlots;

        [TitleGroup("Construction")]
        public ConstructionPriorityData ConstructionDefaultPriority;

        [TitleGroup("Construction")]
        public Material GhostMaterial;
        public Material ErrorMaterial;
        public Material ConfirmMaterial;

        /// <summary>
        /// Returns the Data of the first ConstructionPriorities entry whose Data.Value equals
        /// a_value, or else the Data of ConstructionDefaultPriority. With entries of value 0, 1 and
        /// 2, a value of 5 matches none and gets the default's Data.
        /// </summary>
        public ConstructionPriorityData.ConstructionPriority GetPriority(int a_value)
        {
            var data = ConstructionPriorities.Find(x => x.Data.Value == a_value);
            if (data == null)
                data = ConstructionDefaultPriority;
            return data.Data;
        }

        /// <summary>
        /// AutoPopulate makes Odin's asset list fill itself with every asset of this type in the
        /// project, so a new descriptor asset is picked up without adding it by hand.
        /// </summary>
        [TitleGroup("Buildings")]
        [AssetList(AutoPopulate = true)]
        public List<BuildingDescriptor> Buildings = new List<BuildingDescriptor>();

        [AssetList(AutoPopulate = true)]
        public List<BuildingUpgradeDefinition> Upgrades = new List<BuildingUpgradeDefinition>();
       
        [AssetList(AutoPopulate = true)]
        public List<ModifierSlot> Slots = new List<ModifierSlot>();

        /// <summary>
        /// Unlike the lists above, this one is filled by hand.
        /// </summary>
        [TitleGroup("Buildings - Gameplay")]
        [AssetList]
        public List<BuildingDescriptor> BuildingsAvailabeAtStart = new List<BuildingDescriptor>();

        [TitleGroup("Construction")]
        public List<ConstructionPriorityData> ConstructionPriorities = new List<ConstructionPriorityData>();

    }
}
