/*
 * Upgrade asset: a Guid by which BuildingService finds it, a text Id that forms its localization
 * key, and the modifiers that BuildingUpgradeController applies while it is active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Sirenix.OdinInspector;
using DORBEDEX.Unity;

namespace SpiritLand.BuildingSystem
{
    [CreateAssetMenu(menuName = "Snowtopia/Buildings/Upgrade")]
    public class BuildingUpgradeDefinition : SerializedScriptableObject
    {
        /// <summary>
        /// Each new instance starts with a fresh Guid, which GetUpgradeById matches against.
        /// </summary>
        [TitleGroup("Info")]
        [UniqueId]
        public Guid Guid = Guid.NewGuid();

        [TitleGroup("Info")]
        public string Id = "";

        [TitleGroup("Effects")]
        public List<BuildingUpgradeModifier> Modifiers;

        #region local
        /// <summary>
        /// An Id of "Forge" gives the key RESEARCH_NAME_Forge, which NameLocalized translates.
        /// </summary>
        internal string NameKey
        {
            get
            {
                return "RESEARCH_NAME_" + Id;
            }
        }

        internal string NameLocalized
        {
            get
            {
                return LocalizationUtils.GetTranslation(NameKey);
            }
        }


        #endregion
    }
}
