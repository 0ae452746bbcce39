using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

using System;
using Object = UnityEngine.Object;
using SpiritLand.BuildingSystem;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using DORBEDEX.Unity;

namespace SpiritLand.BuildingSystem
{
    [CreateAssetMenu(menuName = "Snowtopia/Buildings/Building Descriptor")]
    public class BuildingDescriptor : SerializedScriptableObject
    {
        [TitleGroup("Script")]
        public IBuildingScript BuildingScript;

        [TitleGroup("Prefab")]
        public BuildingDescriptorObjectType ObjectType;

        [TitleGroup("Prefab")]
        public BuildingComponent BuildingComponent;
        public Sprite Thumbnail;

        [Tooltip("Used in building toolbar to create visual category and order element's categories")]
        public BuildingToolbarCategoryData Category;

        [Tooltip("Used in building toolbar to order elements in category")]
        public int BuildingToolbarOrder;


        [TitleGroup("Main")]
        [UniqueId]
        public string ID = "";

        [TitleGroup("UI")]
        public string Name = "";
        public string DescriptionKey = "";

        [TitleGroup("Parameters - Construction")]
        public BuildingDescriptorConstructionMode ConstructionMode;

        [TitleGroup("Parameters - Upgrades")]
        public List<BuildingUpgradeDefinition> Upgrades = new List<BuildingUpgradeDefinition>();

        #region Local
        internal string NameLocalized
        {
            get
            {
                return LocalizationUtils.GetTranslation(Name);
            }
        }
        internal string DescriptionLocalized
        {
            get
            {
                return LocalizationUtils.GetTranslation(DescriptionKey);
            }
        }
        #endregion

        #region Construction Costs
        [SuffixLabel("hours in game time"), ShowIf("ConstructionMode", BuildingDescriptorConstructionMode.FixedCost)]
        public float ConstructionCost = 8f;

        #endregion

        #region Influence
        [TitleGroup("Parameters - Influence")]
        [SuffixLabel("attractivness")]
        public float AttractivnessValue;
        #endregion
    }
}
