/*
 * Per-building values used at runtime: the slot modifiers that upgrades write into, construction
 * settings, the selection content type and the camera target.
 */
using System;
using SpiritLand.BuildingSystem;
using DORBEDEX;
using UnityEngine;
using DORBEDEX.Unity.Geometry.Polygon;

namespace SpiritLand.BuildingSystem
{

    public class BuildingRuntimeParameters
    {
        public class ConstructionParameters
        {
            public bool ConstructImmediatly;
            public float ConstructionCost;
            public Polygon ConstructionLimits;
        }

        /// <summary>
        /// BuildingUpgradeController looks up slot values here through GetModifier when it
        /// activates or deactivates an upgrade.
        /// </summary>
        public IBuildingModifiers Modifiers;
        /// <summary>
        /// Created together with the object, so Construction is set from the start.
        /// </summary>
        public ConstructionParameters Construction = new ConstructionParameters();

        public Type SelectionContentType;

        public ICameraTarget CameraTarget;
    }
}
