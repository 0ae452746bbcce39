/*
 * Keeps the runtime list of placed buildings. CreateBuilding turns a descriptor into a scene
 * object with a BuildingController attached, and Update ticks every controller each frame. Removal
 * takes two steps: DestroyBuilding only queues a controller, and the next Update destroys its
 * GameObject, drops it from Buildings and raises the removal events. Buildings placed in the scene
 * get a runtime descriptor from RegisterWorldBuilding, which GetDescriptorById searches after the
 * asset data. The ID lookups and the research-driven model list read Game.Data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DORBEDEX;
using Object = UnityEngine.Object;
using DORBEDEX.Unity;

namespace SpiritLand.BuildingSystem
{
    [Serializable]
    public class BuildingService
    {
        [SerializeField]
        List<BuildingController> m_buildings;
        /// <summary>
        /// Runtime descriptors made by RegisterWorldBuilding for buildings placed in the scene;
        /// they exist only in memory, created with CreateInstance rather than loaded as assets.
        /// </summary>
        List<BuildingDescriptor> m_worldBuildings;

        public List<BuildingController> Buildings => m_buildings;
        public List<BuildingDescriptor> WorldBuildings => m_worldBuildings;

        /// <summary>
        /// Controllers queued by DestroyBuilding; the list is emptied at the end of each Update
        /// once they are destroyed.
        /// </summary>
        List<BuildingController> m_buildingsToRemove;
        bool m_isUpdatingBuildings;

        public BuildingService()
        {
            m_worldBuildings = new List<BuildingDescriptor>();
            m_buildings = new List<BuildingController>();
            m_buildingsToRemove = new List<BuildingController>();
        }

        /// <summary>
        /// An empty guid, which is the default, is replaced by a fresh one, while a non-empty guid
        /// is kept as the building's identity. Prefab descriptors are instantiated from their
        /// component under a "Buildings/" name built from the component's name. WorldObject
        /// descriptors reuse the component already in the scene.
        /// </summary>
        public BuildingController CreateBuilding(BuildingDescriptor descriptor, Guid guid = default(Guid))
        {
            if (guid == Guid.Empty)
            {
                guid = Guid.NewGuid();
            }

            BuildingComponent buildingCmp = null;

            if (descriptor.ObjectType == BuildingDescriptorObjectType.Prefab)
            {
                buildingCmp = Game.WorldService.Instantiate<BuildingComponent>("Buildings/" + descriptor.BuildingComponent.Name, descriptor.BuildingComponent);
            }

            if (descriptor.ObjectType == BuildingDescriptorObjectType.WorldObject)
            {
                buildingCmp = descriptor.BuildingComponent;
            }

            //Attach controller
            BuildingController buildingController = buildingCmp.gameObject.AddComponent<BuildingController>();
            // The controller is initialised before it joins Buildings and before listeners are
            // told, so OnBuildingAdded handlers receive a ready controller.
            buildingController.Intialise(descriptor, buildingCmp, guid);

            m_buildings.Add(buildingController);

            // OnBuildingAdded carries the new controller, and OnBuildingsChanged follows for
            // listeners that only need to know the set changed.
            OnBuildingAdded?.Invoke(buildingController);
            OnBuildingsChanged?.Invoke();

            return buildingController;
        }

        public event Action<BuildingController> OnBuildingRemoved;
        public event Action<BuildingController> OnBuildingAdded;
        public event Action OnBuildingsChanged;

        /// <summary>
        /// Ticks every building, then applies the queued removals. Deferring removal keeps
        /// m_buildings unchanged while the first loop enumerates it. A building queued before or
        /// during this tick still gets this last update.
        /// </summary>
        public void Update(float deltaTime)
        {
            foreach (var b in m_buildings)
                b.UpdateBuilding(deltaTime);

            foreach (var b in m_buildingsToRemove)
            {
                Object.Destroy(b.GameObject);
                // The controller leaves Buildings before OnBuildingRemoved fires, so handlers
                // already see the list without it; OnBuildingsChanged fires once per removed
                // building.
                m_buildings.SwapRemove(b);

                OnBuildingRemoved?.Invoke(b);
                OnBuildingsChanged?.Invoke();
            }

            // Cleared only after every queued building has been processed.
            m_buildingsToRemove.Clear();
        }

        /// <summary>
        /// Only queues the building. It stays in Buildings and is ticked once more until the next
        /// Update call removes it.
        /// </summary>
        public void DestroyBuilding(BuildingController buildingController)
        {
            m_buildingsToRemove.Add(buildingController);
        }

        public void End()
        {

        }

        /// <summary>
        /// Creates a WorldObject descriptor for a building placed in the scene and records it in
        /// WorldBuildings. Returns null when the same GameObject has no BuildingComponent. The ID
        /// is the component's Guid as text, which is what GetDescriptorById later matches. Because
        /// the descriptor keeps the scene component, CreateBuilding attaches the controller to that
        /// object instead of instantiating a new one.
        /// </summary>
        public BuildingDescriptor RegisterWorldBuilding(BuildingWorldPrefabComponent worldPrefabCmp)
        {
            var buildingCmp = worldPrefabCmp.GetComponent<BuildingComponent>();
            if (buildingCmp == null)
                return null;

            var buildingDescriptor = ScriptableObject.CreateInstance<BuildingDescriptor>();
            buildingDescriptor.ID = buildingCmp.Guid.ToString();
            buildingDescriptor.Name = buildingCmp.Name;
            buildingDescriptor.BuildingComponent = buildingCmp;
            buildingDescriptor.ObjectType = BuildingDescriptorObjectType.WorldObject;
            buildingDescriptor.BuildingScript = worldPrefabCmp.Script.Clone();

            m_worldBuildings.Add(buildingDescriptor);

            return buildingDescriptor;
        }

        /// <summary>
        /// Searches the asset data first, then the registered world descriptors, and returns the
        /// first ID match; returns null when neither has it.
        /// </summary>
        public BuildingDescriptor GetDescriptorById(string id)
        {
            foreach(var b in Game.Data.BuildingsData.Buildings)
            {
                if (b.ID == id)
                    return b;
            }

            foreach(var b in m_worldBuildings)
            {
                if (b.ID == id)
                    return b;
            }

            return null;
        }

        /// <summary>
        /// Linear search over the upgrade assets in BuildingData by Guid; returns null if none
        /// matches.
        /// </summary>
        public BuildingUpgradeDefinition GetUpgradeById(Guid guid)
        {
            foreach (var b in Game.Data.BuildingsData.Upgrades)
            {
                if (b.Guid == guid)
                    return b;
            }

            return null;
        }

        /// <summary>
        /// Same linear search, over the modifier slot assets.
        /// </summary>
        public ModifierSlot GetModifierSlot(Guid guid)
        {
            foreach (var b in Game.Data.BuildingsData.Slots)
            {
                if (b.Guid == guid)
                    return b;
            }

            return null;
        }

        /// <summary>
        /// Cache filled by the first GetAllBuildingModels call.
        /// </summary>
        private List<BuildingDescriptor> m_buildingsModels = new List<BuildingDescriptor>();

        void UnlockBuilding(BuildingDescriptor descriptor)
        {
          
        }

        void UnlockUpgrade(BuildingUpgradeDefinition upgradeDef)
        {
           
        }

        bool m_isBuilt;
        /// <summary>
        /// Collects every building that some research unlocks by walking research groups, their
        /// entries and each entry's unlockables. The list is built on the first call only, and
        /// later calls return the same list, so research data changed afterwards is not picked up.
        /// A building unlocked by two researches is added twice.
        /// </summary>
        public List<BuildingDescriptor> GetAllBuildingModels()
        {
            if (m_isBuilt)
                return m_buildingsModels;

            m_isBuilt = true;

            foreach (var rs in Game.Data.ResearchesData.Researchables)
            {
                foreach (var r in rs.Researchables)
                {
                    foreach (var unlock in r.Research.Unlockables)
                    {   
                        if (unlock is BuildingUnlockable)
                        {
                            m_buildingsModels.Add((unlock as BuildingUnlockable).Building);
                        }
                    }
                }
            }

            return m_buildingsModels;
        }
    }
}
