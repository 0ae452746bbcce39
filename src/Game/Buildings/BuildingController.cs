/*
 * Runs one placed building through its lifecycle. Intialise wires it into the game element system,
 * reads its scene components and leaves it in Ghost. Validate or CreateFromSave then turns those
 * components into live navigation nodes and areas, collision polygons, permanent terrain modifiers
 * and influence sources. UpdateBuilding acts by state: ghosts push temporary terrain modifiers,
 * constructing buildings advance and draw a construction volume, and complete buildings tick
 * script and audio. m_sceneContent holds the components and m_activeContent the objects made from
 * them, so DestroyContent can unregister them and GetSaveData can record node and area ids.
 * Intialise must run before any other member, since the rest reads the fields it sets.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SpiritLand.BuildingSystem;

namespace DORBEDEX.Unity
{
    public class BuildingController : SerializedMonoBehaviour, IRaycastTarget
    {
        [ShowInInspector, TitleGroup("References")]
        BuildingDescriptor m_buildingDescriptor;

        [ShowInInspector, TitleGroup("References")]
        GameObject m_buildingGameObject;

        [ShowInInspector, TitleGroup("References")]
        BuildingComponent m_buildingComponent;

        [ShowInInspector, TitleGroup("State")]
        BuildingState m_state;
        

        /// <summary>
        /// Components currently under m_buildingGameObject. UpdateSceneContent refreshes them
        /// before any active content is built from them, and GetNodeByName, GetAllNodes and
        /// GetSaveData iterate them to reach the live nodes.
        /// </summary>
        BuildingContent m_sceneContent;
        /// <summary>
        /// World objects created from m_sceneContent. It stays empty while in Ghost, and
        /// DestroyContent walks it to unregister each object from the system that owns it.
        /// </summary>
        BuildingContentGenerated m_activeContent;

        IBuildingScript m_script;
        BuildingRuntimeParameters m_runtimeParameters;

        public BuildingUpgradeController UpgradeController;

        /// <summary>
        /// Set only by BeginConstruction and cleared by CompleteConstruction. The Constructing
        /// branch of UpdateBuilding and the progress read in GetSaveData rely on it being non-null
        /// in that state.
        /// </summary>
        ConstructionSiteAspect m_constructionSite;

        IBuildingAudioSystem m_audioSystem;
        public BuildingDescriptor Descriptor => m_buildingDescriptor;
        public GameObject GameObject => m_buildingComponent.gameObject;

        public BuildingComponent BuildingComponent => m_buildingComponent;
        public BuildingState State => m_state;

        public IGameElement GameElement { get; private set; }
        /// <summary>
        /// Name and Guid forward to GameElement, so they are only usable after Intialise has
        /// created it.
        /// </summary>
        public ElementName Name => GameElement.Name;
        public Guid Guid => GameElement.Guid;

        public BuildingSelectable Selectable { get; private set; }
        public BuildingTargetable Targetable { get; private set; }
        public BuildingDestroyable Destroyable { get; private set; }

        public BuildingContent SceneContent => m_sceneContent;
        public BuildingContentGenerated Content => m_activeContent;

        public IBuildingScript Script => m_script;
        public BuildingRuntimeParameters BuildingRuntimeParameters => m_runtimeParameters;
        public IBuildingAudioSystem AudioSystem => m_audioSystem;

        /// <summary>
        /// Raycast consumers get the same BuildingSelectable instance that was added as an aspect
        /// in Intialise.
        /// </summary>
        ISelectable IRaycastTarget.Selectable => Selectable;

        InfluenceSource m_AttractivenessSource;

        /// <summary>
        /// Sets up the building in the Ghost state. It creates its game element with the
        /// selectable, building, targetable and destroyable aspects, and binds the component back
        /// to this controller. It then derives construction parameters from the descriptor,
        /// collects scene components, registers upgrades, and starts audio and a cloned script.
        /// Nothing is registered with the navigation, collision or terrain systems yet; that waits
        /// for Validate or CreateFromSave.
        /// </summary>
        public void Intialise(BuildingDescriptor buildingDescriptor, BuildingComponent buildingComponent, Guid guid)
        {
            GameElement = Game.GameElementsContainer.CreateGameElement(guid, buildingComponent.Name);

            GameElement.Name.Editable = true;

            Selectable = new BuildingSelectable(this);
            GameElement.AddAspect(Selectable);
            GameElement.AddAspect(new BuildingAspect(this));

            Targetable = new BuildingTargetable(this);
            GameElement.AddAspect(Targetable);

            Destroyable = new BuildingDestroyable(this);
            GameElement.AddAspect(Destroyable);

            m_buildingComponent = buildingComponent;
            m_buildingComponent.Controller = this;

            m_buildingGameObject = m_buildingComponent.gameObject;
            m_buildingGameObject.name = buildingComponent.Name;
            
            m_buildingDescriptor = buildingDescriptor;

            m_runtimeParameters = new BuildingRuntimeParameters();
            // Immediate mode makes Validate skip construction entirely. FixedCost copies the
            // descriptor's cost; any other mode leaves ConstructionCost at whatever a new
            // BuildingRuntimeParameters holds.
            m_runtimeParameters.Construction.ConstructImmediatly = m_buildingDescriptor.ConstructionMode == BuildingDescriptorConstructionMode.Immediate;
            if (m_buildingDescriptor.ConstructionMode == BuildingDescriptorConstructionMode.FixedCost)
            {
                m_runtimeParameters.Construction.ConstructionCost = m_buildingDescriptor.ConstructionCost;
            }

            m_runtimeParameters.CameraTarget = new BuildingCameraTarget(this);

            // Ghost means preview only: UpdateBuilding pushes temporary terrain modifiers for it,
            // and nothing permanent exists yet.
            m_state = BuildingState.Ghost;

            m_sceneContent = new BuildingContent();
            m_activeContent = new BuildingContentGenerated();

            // Filled now so the Ghost branch of UpdateBuilding has area and collision components
            // to preview before validation.
            UpdateSceneContent();

            UpgradeController = new BuildingUpgradeController(this);

            foreach(BuildingUpgradeDefinition upgradeDef in Descriptor.Upgrades)
            {
                UpgradeController.AddUpgrade(upgradeDef);
            }

            // The controller is added as an aspect only after every upgrade listed in the
            // descriptor has been registered with it.
            GameElement.AddAspect(UpgradeController);


            m_audioSystem = m_buildingComponent.AudioSystem;
            // A component without an audio system gets a DummyBuildingAudioSystem, so later calls
            // on m_audioSystem need no null checks.
            if (m_audioSystem == null)
            {
                m_audioSystem = new DummyBuildingAudioSystem();
            }
            m_audioSystem.BuildingController = this;
            m_audioSystem.OnStart();

            IBuildingScript baseScript = buildingDescriptor.BuildingScript;
            if (baseScript == null)
            {
                baseScript = new BaseBuildingScript();
            }
            // The script is cloned before binding, so BuildingController and BuildingComponent are
            // set on the object Clone returns and not on the descriptor's BuildingScript. OnStart
            // runs only after both are set.
            m_script = baseScript.Clone();
            m_script.BuildingController = this;
            m_script.BuildingComponent = m_buildingComponent;
            m_script.OnStart();

            // Cheat key checked on each Constructing update to finish construction at once.
            m_finishConstruction = Core.InputManager.GetKeyControls(EInputType.CheatFinishConstruction);
        }

        InputKeyCombiner m_finishConstruction;

        /// <summary>
        /// Commits a placed ghost. Immediate-construction buildings are completed at once. Other
        /// buildings rescan scene content, build their active content and enter Constructing, where
        /// UpdateBuilding advances them.
        /// </summary>
        public void Validate()
        {
            if (m_runtimeParameters.Construction.ConstructImmediatly)
            {
                ValidateAndSkipConstruction();
                return;
            }

            Core.Debug["Buildings"].Log.Write("Validate building: " + Name);

            // Rescanned so the active content matches the components present now, not those seen
            // at Intialise.
            UpdateSceneContent();
            CreateActiveContent();
            BeginConstruction();
        }

        /// <summary>
        /// Same steps as Validate's normal path, but it goes straight to CompleteConstruction. With
        /// no construction site created, CompleteConstruction skips OnCompleteConstruction and
        /// sends only the end and create callbacks.
        /// </summary>
        public void ValidateAndSkipConstruction()
        {
            Core.Debug["Buildings"].Log.Write("Validate building: " + Name);

            UpdateSceneContent();
            CreateActiveContent();
            CompleteConstruction();
        }

        /// <summary>
        /// Rebuilds a saved building. Navigation areas and nodes are looked up by their saved guids
        /// instead of being created, while collision, terrain and influence content is created
        /// anew. Construction state and active upgrades are restored afterwards.
        /// </summary>
        public void CreateFromSave(BuildingSaveData.V1 saveData)
        {
            Core.Debug["Buildings"].Log.Write("Creating building: " + Name);

            UpdateSceneContent();
            CreateActiveContentFromSave(saveData);

            if (saveData.IsInConstruction)
            {
                m_state = BuildingState.Constructing;
                BeginConstruction();
                // Restores progress by advancing a new site by the saved ratio times its total
                // time. For example, ratio 0.25 with ConstructionTime 40 advances it by 10.
                m_constructionSite.Advance(saveData.ConstructionProgress * m_constructionSite.ConstructionTime);
            }
            else
            {
                m_state = BuildingState.Complete;
                m_script.OnCreate();
                
            }


            // Saved upgrade guids are matched against the upgrades registered from the descriptor
            // in Intialise. A guid with no match makes FirstOrDefault return null, and that null
            // is passed to Activate.
            foreach (Guid upgradeGuid in saveData.ActiveUpgrades)
            {
                BuildingUpgradeDefinition upgrade = UpgradeController.Upgrades.Keys.FirstOrDefault(u => u.Guid == upgradeGuid);
                UpgradeController.Activate(upgrade);
            }
        }

        /// <summary>
        /// Per-state tick. Ghost previews terrain, Constructing advances and draws the site and
        /// completes it when done, and Complete ticks script then audio. The Destroyed state has no
        /// case, so nothing happens.
        /// </summary>
        public void UpdateBuilding(float deltaTime)
        {
            switch (m_state)
            {
                case BuildingState.Ghost:
                    {
                        // Mirrors CreateTerrainModifiers, but pushes temporary modifiers again on
                        // every call while in Ghost instead of registering permanent ones.
                        foreach (NavigationAreaComponent areaComponent in m_sceneContent.AreaComponents)
                        {
                            TerrainModificationPolygon modifier = new TerrainModificationPolygon()
                            {
                                Polygon = areaComponent.Polygon,
                                Height = areaComponent.transform.position.y
                            };
                            World.TerrainSystem.PushTemporaryModifier(modifier);
                        }

                        foreach (CollisionComponent collisionComponent in m_sceneContent.CollisionComponents)
                        {
                            // Bitmask test: only collision components whose layer mask shares a
                            // bit with ConstructionGround reshape terrain. For example, layer
                            // 0b0100 against ConstructionGround 0b0110 gives 0b0100, which is
                            // non-zero, so the component applies.
                            if ((collisionComponent.Layer.value & Game.Data.Layers.ConstructionGround.value) != 0)
                            {
                                TerrainModificationPolygon modifier = new TerrainModificationPolygon()
                                {
                                    Polygon = collisionComponent.GetTransformedPolygon(),
                                    Height = collisionComponent.transform.position.y,
                                    AbsoluteHeight = true,
                                    FadeDistance = 4.0f,
                                };
                                World.TerrainSystem.PushTemporaryModifier(modifier);
                            }
                        }
                    }
                    break;

                case BuildingState.Constructing:
                    {
                        // The cheat advances the site by a very large amount before the Complete
                        // check below.
                        if (m_finishConstruction.GetKey())
                        {
                            m_constructionSite.Advance(100000000.0f);
                        }

                        // Drawing happens before the completion check, so the last constructing
                        // frame is still drawn before CompleteConstruction destroys the mesh.
                        UpdateConstruction();

                        if (m_constructionSite.Complete)
                        {
                            CompleteConstruction();
                            return;
                        }
                    }
                    break;

                case BuildingState.Complete:
                    {
                        m_script.OnUpdate();
                        m_audioSystem.OnUpdate();
                    }
                    break;
              
            }
            
        }

        /// <summary>
        /// Tears down in order. Script and audio callbacks run first while the content still
        /// exists, then active content, the construction mesh, the game element and the building
        /// service entry are removed. State becomes Destroyed last, which makes UpdateBuilding do
        /// nothing afterwards.
        /// </summary>
        public void Destroy()
        {
            m_script.OnDestroy();
            m_audioSystem.OnDestroy();

            DestroyContent();

            // The mesh exists only if UpdateConstruction ran at least once.
            if (m_constructionMesh != null)
            {
                GameObject.Destroy(m_constructionMesh);
            }
            Game.GameElementsContainer.DestroyGameElement(GameElement);
            Game.BuildingService.DestroyBuilding(this);

            m_state = BuildingState.Destroyed;
        }
        
        /// <summary>
        /// Collects the same lists as BuildingContentFunctions.GetContent plus
        /// InflucenceComponents, scanning m_buildingGameObject and its children. Each list is
        /// cleared first, so a rescan replaces entries rather than appending to them.
        /// </summary>
        public void UpdateSceneContent()
        {
            m_sceneContent.CollisionComponents.Clear();
            m_buildingGameObject.transform.GetComponentsInSelfAndChildren(m_sceneContent.CollisionComponents);

            m_sceneContent.AreaComponents.Clear();
            m_buildingGameObject.transform.GetComponentsInSelfAndChildren(m_sceneContent.AreaComponents);

            m_sceneContent.NodeComponents.Clear();
            m_buildingGameObject.transform.GetComponentsInSelfAndChildren(m_sceneContent.NodeComponents);

            m_sceneContent.TerrainModifierComponents.Clear();
            m_buildingGameObject.transform.GetComponentsInSelfAndChildren(m_sceneContent.TerrainModifierComponents);

            m_sceneContent.InflucenceComponents.Clear();
            m_buildingGameObject.transform.GetComponentsInSelfAndChildren(m_sceneContent.InflucenceComponents);
        }

        /// <summary>
        /// Creates all world content from scratch. Passing null makes each Create method take its
        /// creation path.
        /// </summary>
        void CreateActiveContent()
        {
            CreateCollisionArea(null);
            CreateNavigationArea(null);
            CreateNavigationNodes(null);
            CreateTerrainModifiers(null);
            CreateInfluenceMap(null);
        }

        /// <summary>
        /// Loading path: navigation areas and nodes are looked up by saved guid, while the other
        /// three methods behave as they do with null.
        /// </summary>
        void CreateActiveContentFromSave(BuildingSaveData.V1 saveData)
        {
            CreateCollisionArea(saveData);
            CreateNavigationArea(saveData);
            CreateNavigationNodes(saveData);
            CreateTerrainModifiers(saveData);
            CreateInfluenceMap(saveData);
        }

        /// <summary>
        /// Save data does not change the result. Every collision component with a Shape registers
        /// its world-space polygon in the spatial container under its layer, with the building
        /// GameObject as owner. The returned handle is kept so DestroyContent can unregister it.
        /// </summary>
        void CreateCollisionArea(BuildingSaveData.V1 saveData)
        {
            if (saveData != null)
            {
                foreach (CollisionComponent collisionComponent in m_sceneContent.CollisionComponents)
                {
                    if (collisionComponent.Shape != null)
                    {
                        SpatialContainerPolygon shape = World.SpatialContainer.Register(collisionComponent.GetTransformedPolygon(), (int)collisionComponent.Layer, GameObject);
                        m_activeContent.m_spatialContainerCollisions.Add(shape);
                    }
                }
            }
            else
            {
                foreach (CollisionComponent collisionComponent in m_sceneContent.CollisionComponents)
                {
                    if (collisionComponent.Shape != null)
                    {
                        SpatialContainerPolygon shape = World.SpatialContainer.Register(collisionComponent.GetTransformedPolygon(), (int)collisionComponent.Layer, GameObject);
                        m_activeContent.m_spatialContainerCollisions.Add(shape);
                    }
                }
            }
        }

        void CreateNavigationArea(BuildingSaveData.V1 saveData)
        {
            if (saveData != null)
            {
                // Saved areas are taken in save order by guid, not matched per component, so the
                // assert only checks that the counts agree.
                Core.Log["Buildings"].Assert(m_sceneContent.AreaComponents.Count == saveData.Areas.Count);
                foreach (BuildingSaveData.V1.BuildingAreaReference areaData in saveData.Areas)
                {
                    // A guid not found in the zone system adds null to m_navigationAreas.
                    NavigationArea area = Game.NavigationGeometryService.ZoneSystem.Areas.FirstOrDefault(a => a.Guid == areaData.AreaGuid);
                    m_activeContent.m_navigationAreas.Add(area);

                }

                
                // Objects on the Removable layer inside each area polygon are passed to
                // Slope.RemoveTrees; the creation branch below has no such step.
                foreach (NavigationAreaComponent areaComponent in m_sceneContent.AreaComponents)
                {
                    Slope.RemoveTrees(World.SpatialContainer.QueryPolygon(areaComponent.Polygon, (int)Game.Data.Layers.Removable));
                }
            }
            else
            {
                foreach (NavigationAreaComponent areaComponent in m_sceneContent.AreaComponents)
                {
                    // Each area is created at its component's world height, and GetSaveData later
                    // records its Guid.
                    NavigationArea area = Game.NavigationGeometryService.CreateArea(areaComponent.Polygon, areaComponent.transform.position.y);
                    m_activeContent.m_navigationAreas.Add(area);

                    Core.Debug["Buildings"].Log.Write("Create navigation area: " + areaComponent.name);
                    
                }
            }
        }

        void CreateNavigationNodes(BuildingSaveData.V1 saveData)
        {
            if (saveData != null)
            {
                // Nodes are matched by component Name, so names must be unique within a building.
                // With duplicates, FirstOrDefault returns the first saved reference for each of
                // them.
                Core.Log["Buildings"].Assert(m_sceneContent.NodeComponents.Count == saveData.Nodes.Count);
                foreach (NavigationNodeComponent nodeComponent in m_sceneContent.NodeComponents)
                {
                    var navNodeSaveRef = saveData.Nodes.FirstOrDefault(nodeRef => nodeRef.NodeComponentName == nodeComponent.Name);
                    Core.Log["Buildings"].Assert(navNodeSaveRef != null);

                    // A saved guid missing from the navigation system stores null for this
                    // component.
                    var navNode = Game.NavigationSystem.Nodes.FirstOrDefault(n => n.Guid == navNodeSaveRef.NodeId);
                    m_activeContent.m_navigationNodes[nodeComponent] = navNode;
                }
            }
            else
            {
                foreach (NavigationNodeComponent nodeComponent in m_sceneContent.NodeComponents)
                {
                    NavigationNode node = Game.NavigationSystem.CreateNavigationNode(nodeComponent.Name, nodeComponent.transform.position.ToHorizontal());
                    // Keyed by component so GetNodeByName, GetAllNodes and GetSaveData can map
                    // each scene node to its live one.
                    m_activeContent.m_navigationNodes[nodeComponent] = node;

                    Core.Debug["Buildings"].Log.Write("Create navigation node: " + nodeComponent.name);
                }
            }
        }

        /// <summary>
        /// saveData is not read, so terrain is always rebuilt from scene components. Area polygons
        /// are flattened to the area's height, and ConstructionGround collisions use absolute
        /// height with a fade distance of 4. Each modifier is kept so DestroyContent can unregister
        /// it.
        /// </summary>
        void CreateTerrainModifiers(BuildingSaveData.V1 saveData)
        {
            foreach (NavigationAreaComponent areaComponent in m_sceneContent.AreaComponents)
            {
                TerrainModificationPolygon modifier = new TerrainModificationPolygon()
                {
                    Polygon = areaComponent.Polygon,
                    Height = areaComponent.transform.position.y
                };
                m_activeContent.m_terrainModifiers.Add(modifier);
                World.TerrainSystem.RegisterPermanentModifier(modifier);
            }

            foreach (CollisionComponent collisionComponent in m_sceneContent.CollisionComponents)
            {
                if ((collisionComponent.Layer.value & Game.Data.Layers.ConstructionGround.value) != 0)
                {
                    TerrainModificationPolygon modifier = new TerrainModificationPolygon()
                    {
                        Polygon = collisionComponent.GetTransformedPolygon(),
                        Height = collisionComponent.transform.position.y,
                        AbsoluteHeight = true,
                        FadeDistance = 4.0f,
                    };
                    m_activeContent.m_terrainModifiers.Add(modifier);
                    World.TerrainSystem.RegisterPermanentModifier(modifier);
                }
            }
        }

        /// <summary>
        /// Each influence component becomes a source at its XZ position with value 0 and its
        /// shape's radius. Attractivness takes priority: a component flagged with both needs is
        /// added only to the Buildings map. Sources are grouped by their exact InfluenceType value,
        /// and the Set methods and DestroyContent look up the single Attractivness or Security key.
        /// </summary>
        void CreateInfluenceMap(BuildingSaveData.V1 saveData)
        {
            foreach (InfluenceComponent influenceComponent in m_sceneContent.InflucenceComponents)
            {
                InfluenceSource influenceSource = new InfluenceSource(
                    new Vector2(influenceComponent.transform.position.x, influenceComponent.transform.position.z), 
                    0,
                    influenceComponent.Shape.Radius);

                if (influenceComponent.InfluenceType.HasFlag(EVisitorNeed.Attractivness))
                {
                    Game.InfluenceMaps.Buildings.AddSource(influenceSource);
                }
                else if (influenceComponent.InfluenceType.HasFlag(EVisitorNeed.Security))
                {
                    Game.InfluenceMaps.Security.AddSource(influenceSource);
                }

                if (!m_activeContent.m_influenceSources.ContainsKey(influenceComponent.InfluenceType))
                    m_activeContent.m_influenceSources.Add(influenceComponent.InfluenceType, new List<InfluenceSource>());

                m_activeContent.m_influenceSources[influenceComponent.InfluenceType].Add(influenceSource);
            }

            // Gives the new attractiveness sources the descriptor's value and rebuilds the
            // affected maps; sources of other needs keep value 0.
            SetAttractivnessValue(Descriptor.AttractivnessValue);
        }

        /// <summary>
        /// Writes the value to every attractiveness source and marks each one changed. It then
        /// rebuilds the buildings and attraction maps and updates. With no Attractivness key
        /// nothing is rebuilt.
        /// </summary>
        public void SetAttractivnessValue(float a_value)
        {
            if (m_activeContent.m_influenceSources.ContainsKey(EVisitorNeed.Attractivness))
            {
                foreach (InfluenceSource influenceSource in m_activeContent.m_influenceSources[EVisitorNeed.Attractivness])
                {
                    influenceSource.Value = a_value;
                    Game.InfluenceMaps.Buildings.MarkSourceChanged(influenceSource);
                }

                Game.InfluenceMaps.BuildBuildingsMaps();
                Game.InfluenceMaps.BuildAttractionMap();
                Game.InfluenceMaps.Update();
            }
        }

        /// <summary>
        /// Unlike SetAttractivnessValue, this rebuilds the security map and updates even when the
        /// building has no Security sources.
        /// </summary>
        public void SetSecurityValue(float a_value)
        {
            if (m_activeContent.m_influenceSources.ContainsKey(EVisitorNeed.Security))
            {
                foreach (InfluenceSource influenceSource in m_activeContent.m_influenceSources[EVisitorNeed.Security])
                {
                    influenceSource.Value = a_value;
                    Game.InfluenceMaps.Security.MarkSourceChanged(influenceSource);
                }
            }

            Game.InfluenceMaps.BuildSecurityMap();
            Game.InfluenceMaps.Update();
        }

        /// <summary>
        /// Unregisters each created object from its owning system: navigation nodes, areas,
        /// collision polygons, permanent terrain modifiers, then attractiveness and security
        /// sources. The node, area and collision collections are cleared; the terrain modifier list
        /// and influence dictionary keep their entries.
        /// </summary>
        void DestroyContent()
        {
            foreach (NavigationNode navNode in m_activeContent.m_navigationNodes.Values)
            {
                Game.NavigationSystem.RemoveNavigationNode(navNode);   
            }
            m_activeContent.m_navigationNodes.Clear();

            foreach (NavigationArea area in m_activeContent.m_navigationAreas)
            {
                Game.NavigationGeometryService.RemoveArea(area);
            }
            m_activeContent.m_navigationAreas.Clear();

            foreach (SpatialContainerPolygon shape in m_activeContent.m_spatialContainerCollisions)
            {
                World.SpatialContainer.Unregister(shape);
            }
            m_activeContent.m_spatialContainerCollisions.Clear();

            foreach (ITerrainModifier modifier in m_activeContent.m_terrainModifiers)
            {
                World.TerrainSystem.UnregisterPermanentModifier(modifier);
            }

            if (m_activeContent.m_influenceSources.ContainsKey(EVisitorNeed.Attractivness))
            {
                foreach (InfluenceSource influenceSource in m_activeContent.m_influenceSources[EVisitorNeed.Attractivness])
                {
                    Game.InfluenceMaps.Buildings.RemoveSource(influenceSource);
                }
            }
            if (m_activeContent.m_influenceSources.ContainsKey(EVisitorNeed.Security))
            {
                foreach (InfluenceSource influenceSource in m_activeContent.m_influenceSources[EVisitorNeed.Security])
                {
                    Game.InfluenceMaps.Security.RemoveSource(influenceSource);
                }
            }

            Game.InfluenceMaps.BuildBuildingsMaps();
            Game.InfluenceMaps.BuildAttractionMap();
            Game.InfluenceMaps.BuildSecurityMap();
        }

        /// <summary>
        /// Finds the scene component by Name, then returns its live node. If the assert does not
        /// stop an unknown name, the null key makes the dictionary indexer throw.
        /// </summary>
        public NavigationNode GetNodeByName(string name)
        {
            var nodeCmp = m_sceneContent.NodeComponents.FirstOrDefault(cmp => cmp.Name == name);
            Core.Log["Buildings"].Assert(nodeCmp != null);

            return m_activeContent.m_navigationNodes[nodeCmp];
        }
        /// <summary>
        /// Lazily yields live nodes in scene component order. Iterating before active content
        /// exists, for example in Ghost with node components present, throws KeyNotFoundException.
        /// </summary>
        public IEnumerable<NavigationNode> GetAllNodes()
        {
            foreach (var cmp in m_sceneContent.NodeComponents)
            {
                yield return m_activeContent.m_navigationNodes[cmp];
            }
        }

        /// <summary>
        /// Created on first use by UpdateConstruction and refilled each frame; CompleteConstruction
        /// or Destroy destroys it.
        /// </summary>
        Mesh m_constructionMesh;
        /// <summary>
        /// Enters Constructing and attaches a new construction site aspect, which
        /// CompleteConstruction later detaches. Script and audio get OnBeginConstruction only after
        /// the site exists.
        /// </summary>
        void BeginConstruction()
        {
            m_state = BuildingState.Constructing;

            m_constructionSite = new ConstructionSiteAspect(m_runtimeParameters.Construction.ConstructionCost, int.MinValue);
            GameElement.AddAspect(m_constructionSite);
            m_script.OnBeginConstruction();
            m_audioSystem.OnBeginConstruction();
        }

        /// <summary>
        /// Draws the construction volume. One contour rises to 6 times the progress ratio, so ratio
        /// 0.5 gives 3, and a second contour with a transparent fill sits at the full 6. It uses
        /// the ConstructionLimits polygon when set, otherwise one pair of contours per collision
        /// polygon.
        /// </summary>
        void UpdateConstruction()
        {
            float maxHeight = 6.0f;
            float currentHeihgt = maxHeight * m_constructionSite.ProgressRatio;

            Polygon limit = m_runtimeParameters.Construction.ConstructionLimits;

            if (m_constructionMesh == null)
            {
                m_constructionMesh = new Mesh();
            }
            // The geometry is rebuilt in a new buffer each call and then copied into the kept
            // Mesh.
            var bufferMesh = new BufferMeshImplementation();

            var meshBuilder = new MeshBuilder(bufferMesh);

            if (limit != null)
            {
                DrawConstructionLimit(maxHeight, currentHeihgt, meshBuilder, limit);
            }
            else
            {
                foreach (var component in m_sceneContent.CollisionComponents)
                {
                    DrawConstructionLimit(maxHeight, currentHeihgt, meshBuilder, component.GetTransformedPolygon());
                }
            }


            bufferMesh.FillMesh(m_constructionMesh);
           
            // Submeshes 0 and 1 are drawn separately with the same material on layer 31.
            Graphics.DrawMesh(m_constructionMesh, Matrix4x4.identity, Game.Resources.DebugMaterial, 31, null, 0);
            Graphics.DrawMesh(m_constructionMesh, Matrix4x4.identity, Game.Resources.DebugMaterial, 31, null, 1);

        }

        /// <summary>
        /// Projects the polygon onto the terrain twice and adds two contours with red lines. The
        /// one at currentHeihgt has an orange fill at alpha 0.75, and the one at maxHeight has a
        /// fully transparent fill.
        /// </summary>
        private static void DrawConstructionLimit(float maxHeight, float currentHeihgt, MeshBuilder meshBuilder, Polygon limit)
        {
            meshBuilder.Parameters.SurfaceColor = ColorPalette.Orange;
            meshBuilder.Parameters.LineColor = ColorPalette.Red;

            meshBuilder.Parameters.SurfaceColor.a = 0.75f;
            meshBuilder.Contour3D(World.Terrain.Project(limit), currentHeihgt);

            meshBuilder.Parameters.SurfaceColor.a = 0.0f;
            meshBuilder.Contour3D(World.Terrain.Project(limit), maxHeight);
        }

        /// <summary>
        /// Works with or without a construction site. After BeginConstruction it fires
        /// OnCompleteConstruction and detaches the site; on the skip path that step is left out.
        /// Audio OnEndConstruction and the create callbacks fire in both cases.
        /// </summary>
        void CompleteConstruction()
        {
            if (m_constructionMesh != null)
            {
                GameObject.Destroy(m_constructionMesh);
            }
            m_audioSystem.OnEndConstruction();

            if (m_constructionSite != null)
            {
                m_script.OnCompleteConstruction();
                GameElement.RemoveAspect(m_constructionSite);
                m_constructionSite = null;
            }

            m_state = BuildingState.Complete;
            m_script.OnCreate();
            m_audioSystem.OnCreate();
        }

        /// <summary>
        /// Starts from the script's own save object if it returns one, then fills in the building
        /// fields. Nodes are saved as component name plus live guid, and areas by guid in creation
        /// order. Progress is saved only while Constructing, and active upgrades by guid.
        /// CreateFromSave reads these fields back.
        /// </summary>
        public BuildingSaveData.V1 GetSaveData()
        {
            BuildingSaveData.V1 saveData = m_script.GetSaveData();
            if (saveData == null)
            {
                saveData = new BuildingSaveData.V1();
            }

            saveData.Guid = Guid;

            saveData.Nodes = new List<BuildingSaveData.V1.BuildingNodeReference>();
            saveData.Areas = new List<BuildingSaveData.V1.BuildingAreaReference>();

            foreach (NavigationNodeComponent nodeCmp in m_sceneContent.NodeComponents)
            {
                // Skips components with no live node, for example a ghost that was never
                // validated.
                if (m_activeContent.m_navigationNodes.ContainsKey(nodeCmp))
                {
                    saveData.Nodes.Add(
                        new BuildingSaveData.V1.BuildingNodeReference()
                        {
                            NodeComponentName = nodeCmp.Name,
                            NodeId = m_activeContent.m_navigationNodes[nodeCmp].Guid
                        });
                }

            }
            foreach (NavigationArea area in m_activeContent.m_navigationAreas)
            {
                saveData.Areas.Add(
                    new BuildingSaveData.V1.BuildingAreaReference()
                    {
                        AreaGuid = area.Guid
                    });
            }

            // Reset first because an object supplied by the script may already hold values in
            // these fields.
            saveData.IsInConstruction = false;
            saveData.ConstructionProgress = 0.0f;

            if(m_state == BuildingState.Constructing)
            {
                saveData.IsInConstruction = true;
                saveData.ConstructionProgress = m_constructionSite.ProgressRatio;
            }

            saveData.ActiveUpgrades = new List<Guid>();
            foreach (BuildingUpgradeDefinition definition in UpgradeController.Upgrades.Keys)
            {
                if(UpgradeController.Upgrades[definition] == BuildingUpgradeController.UpgradeState.Active)
                {
                    saveData.ActiveUpgrades.Add(definition.Guid);
                }
            }

            return saveData;
        }

        /// <summary>
        /// Parameter and state blocks are passed to the script as they are; the controller does not
        /// read them.
        /// </summary>
        public void LoadParameters(SaveDataBlock parametersData)
        {
            m_script.LoadParameters(parametersData);
        }

        public void LoadState(SaveDataBlock stateData)
        {
            m_script.LoadState(stateData);
        }
    }

}
