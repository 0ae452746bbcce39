using UnityEngine;
using Sirenix.OdinInspector;

namespace SpiritLand.BuildingSystem
{
    /// <summary>
    /// Component attached to Building's Root directly in World.
    /// A descriptor is built upon this so each building can be rebuild using scene values
    /// </summary>
    public class BuildingWorldPrefabComponent : SerializedMonoBehaviour
    {
        [TitleGroup("Settings")]
        public bool BuildAtStart;

        /// <summary>
        /// RegisterWorldBuilding clones this into each descriptor it builds.
        /// </summary>
        [TitleGroup("Settings")]
        public IBuildingScript Script;
    }
}
