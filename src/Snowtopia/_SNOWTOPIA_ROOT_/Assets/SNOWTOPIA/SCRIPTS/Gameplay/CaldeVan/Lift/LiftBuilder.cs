/*
 * Builds the scene objects of one lift from a template: stations, towers, cables, collision shape
 * and selection collider. The constructor creates a tower pool, one entry station, one exit
 * station and the audio objects, all reused across rebuilds. Build places stations and towers
 * along the path chosen by LiftBuildingUtils.PlaceTowers, collects the cable anchors, builds the
 * cable mesh and footprint polygon, and hands them to the LiftComponent. Reset clears that work so
 * Build can run again. Complete nulls the tower pool, so it must come last.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;
using DORBEDEX.Unity.Geometry.Shape;
using UnityEngine;

public class LiftBuilder
{
    private LiftComponent m_liftComponent;
    private LiftTemplateAsset m_template;
    private PrefabPool<LiftSectionComponent> m_towerPool;
    private LiftEntryComponent m_entryStation;
    private LiftExitComponent m_exitStation;

    private List<LiftSectionComponent> m_sections;

    private List<Transform> m_cableUphillPoints;
    private List<Transform> m_cableDownhillPoints;
    private LiftCableMeshBuilder m_cableMeshBuilder;
    private GameObject m_cableObject;

    private GameObject m_mechanicAudioObject;
    private GameObject m_engineAudioObject;

    public StudioEventEmitter MechanicAudioFmodCmp => m_mechanicAudioFmodCmp;
    private StudioEventEmitter m_mechanicAudioFmodCmp;

    public LiftBuilder(LiftComponent liftComponent, LiftTemplateAsset template)
    {
        m_liftComponent = liftComponent;
        m_template = template;

        // Towers come from a pool parented under TowersObject. The two stations are single
        // instances that Build repositions and Reset only deactivates.
        this.m_towerPool = new PrefabPool<LiftSectionComponent>(liftComponent.TowersObject, template.Tower);
        this.m_entryStation = GameObject.Instantiate(template.EntryStation);
        this.m_entryStation.transform.SetParent(m_liftComponent.TowersObject.transform);
        this.m_exitStation = GameObject.Instantiate(template.ExitStation);
        this.m_exitStation.transform.SetParent(m_liftComponent.TowersObject.transform);

        m_sections        = new List<LiftSectionComponent>();

        m_cableUphillPoints = new List<Transform>();
        m_cableDownhillPoints = new List<Transform>();

        this.m_cableMeshBuilder = new LiftCableMeshBuilder(0.125f);

        GameObjectBuilder cableObjectBuilder = new GameObjectBuilder("Lift Cable", this.m_liftComponent.gameObject);
        cableObjectBuilder.AddMeshRenderer(this.m_cableMeshBuilder.Mesh, this.m_template.CableMaterial);
        // The cable mesh is built from the world positions of the anchor transforms, so its object
        // stays at the origin; Build sets it there again.
        cableObjectBuilder.GameObject.transform.position = Vector3.zero;
        this.m_cableObject = cableObjectBuilder.GameObject;

        //Audio 
        this.m_mechanicAudioObject = Object.Instantiate(template.MechanicAudio);
        this.m_mechanicAudioObject.transform.SetParent(m_liftComponent.TowersObject.transform);
        this.m_mechanicAudioObject.transform.localPosition = Vector3.zero;
        this.m_engineAudioObject = Object.Instantiate(template.EngineAudio);
        this.m_engineAudioObject.transform.SetParent(m_liftComponent.TowersObject.transform);
        this.m_engineAudioObject.transform.localPosition = Vector3.zero;

        this.m_mechanicAudioFmodCmp = this.m_mechanicAudioObject.GetComponent<StudioEventEmitter>();
    }

    /// <summary>
    /// Returns pooled towers, hides both stations, and empties the cable point lists and cable
    /// mesh. It also clears the references handed to the LiftComponent, so no points from the old
    /// layout remain there.
    /// </summary>
    public void Reset()
    {
        this.m_towerPool.ReleaseAll();
        this.m_entryStation.gameObject.SetActive(false);
        this.m_exitStation.gameObject.SetActive(false);

        this.m_sections.Clear();

        this.m_cableUphillPoints.Clear();
        this.m_cableDownhillPoints.Clear();
        this.m_cableMeshBuilder.Reset();

        this.m_liftComponent.EntryStation = null;
        this.m_liftComponent.ExitStation = null;
        this.m_liftComponent.UphillCablePoint = null;
        this.m_liftComponent.DownCablehillPoints = null;

    }

    public void Complete()
    {
        // After this the pool reference is null, and Reset and CreateTower both dereference it, so
        // nothing but Complete's own steps may follow.
        m_towerPool.ClearKeepActive();
        m_towerPool = null;

        //Create lift path selection mesh
        float capWidth = 0.8f;

        BufferMeshImplementation bufferSelectionMesh = new BufferMeshImplementation();
        // Builds an open trough along the lift for picking. For each section, the uphill anchor
        // and the same section's downhill anchor each get a top and a bottom vertex, capWidth
        // above and below. The downhill list runs from exit to entry, hence the reversed index.
        for (int pathIndex = 0; pathIndex < this.m_cableUphillPoints.Count; pathIndex++)
        {
            var uphillPointTop = bufferSelectionMesh.Vertex(this.m_cableUphillPoints[pathIndex].position + capWidth * Vector3.up);
            var uphillPointBottom = bufferSelectionMesh.Vertex(this.m_cableUphillPoints[pathIndex].position - capWidth * Vector3.up);

            var downhillPointTop = bufferSelectionMesh.Vertex(this.m_cableDownhillPoints[this.m_cableDownhillPoints.Count - pathIndex - 1].position + capWidth * Vector3.up);
            var downhillPointBottom = bufferSelectionMesh.Vertex(this.m_cableDownhillPoints[this.m_cableDownhillPoints.Count - pathIndex - 1].position - capWidth * Vector3.up);

            // Each section adds four vertices, so subtracting 4 addresses the same corner of the
            // previous section. The first section has no predecessor and adds no quads. The three
            // quads form the top between the cables and the downhill and uphill side walls.
            bool isLowestPoint = pathIndex == 0;
            if (!isLowestPoint)
            {
                bufferSelectionMesh.Quad(uphillPointTop, uphillPointTop - 4, downhillPointTop - 4, downhillPointTop);
                bufferSelectionMesh.Quad(downhillPointTop, downhillPointTop - 4, downhillPointBottom - 4, downhillPointBottom);
                bufferSelectionMesh.Quad(uphillPointTop, uphillPointBottom, uphillPointBottom - 4, uphillPointTop - 4);
            }
        }

        Mesh selectionMesh = new Mesh();
        selectionMesh.name = "LiftPathSelection";
        selectionMesh.vertices = bufferSelectionMesh.Vertices.ToArray();
        selectionMesh.SetIndices(bufferSelectionMesh.TriangleIndices.ToArray(), MeshTopology.Triangles, 0);
        selectionMesh.RecalculateNormals();
        selectionMesh.RecalculateBounds();
        selectionMesh.UploadMeshData(false);

        //Create lift selection collider
        float layerNumber = (uint)Mathf.Log((uint)Game.Data.Layers.Selection.value, 2); //0b10000 -> 4
        GameObjectBuilder colliderBuilder = new GameObjectBuilder("SelectionCollider", this.m_liftComponent.gameObject);
        colliderBuilder.GameObject.layer = (int)layerNumber;
        // The selection mesh also uses world positions, so the collider object sits at the origin.
        colliderBuilder.GameObject.transform.position = Vector3.zero;
        colliderBuilder.AddComponent<MeshCollider>(c =>
        {
            c.sharedMesh = selectionMesh;
        });


        this.m_liftComponent.SelectionCollider = colliderBuilder.GameObject;
        // The layer that stays in effect is the one named Selection_Building, because it is
        // assigned after the index derived from the selection mask.
        this.m_liftComponent.SelectionCollider.layer = LayerMask.NameToLayer("Selection_Building");
    }

    public void Build(LiftBuildParameters parameters)
    {
        //Create Entry and exit towers
        if (parameters.HasEntry && !parameters.HasExit)
        {
            var dir = parameters.EntryDirection;
            // Quaternion.Euler(0, θ, 0) sends local +X to (cos θ, 0, -sin θ), so negating atan2
            // points +X along (dir.x, 0, dir.y). For example, dir (0, 1) gives a = -90° and +X
            // points along +Z.
            float a = -Mathf.Atan2(dir.y, dir.x);
            this.m_liftComponent.EntryStation = this.PlaceEntryStation(parameters.EntryPosition, a);
        }
        else
        {
            this.m_liftComponent.EntryStation = this.m_entryStation;
            this.m_liftComponent.ExitStation = this.m_exitStation;
            // The first and last returned points are the entry and exit positions, so pos always
            // has at least two entries.
            var pos = this.CreateTowerPoints(parameters.EntryPosition, parameters.ExitPosition);
            var dir = parameters.ExitPosition - parameters.EntryPosition;
            float a = -Mathf.Atan2(dir.y, dir.x);
            for (int i = 0; i < pos.Count; i++)
            {
                if (i == 0)
                {
                    this.PlaceEntryStation(pos[i], a);
                    this.m_sections.Add(this.m_entryStation);
                }
                else if (i == pos.Count - 1)
                {
                    this.PlaceExitStation(pos[i], a + Mathf.PI); //Rotate exit station 180°
                    this.m_sections.Add(this.m_exitStation);
                }
                else
                {
                    // Ground lifts place towers with World.Terrain.Project. Other lifts use
                    // RaycastObstacles, as the sampled profile does.
                    if (this.m_template.IsGroundLift)
                    {
                        var s = this.CreateTowerSurfaceLift(pos[i], a);
                        this.m_sections.Add(s);
                    }
                    else
                    {
                        var s = this.CreateTower(pos[i], a);
                        this.m_sections.Add(s);
                    }
                }
                
            }
                

            // Sections run in entry-to-exit order. Each section's right cable point goes to the
            // uphill list and its left point to the downhill list.
            foreach (var section in this.m_sections)
            {
                var uphillCablePoint = section.RightCablePoint;
                var downHillCablePoint = section.LeftCablePoint;
                this.m_cableUphillPoints.Add(uphillCablePoint);
                this.m_cableDownhillPoints.Add(downHillCablePoint);
            }
        }

        // Reversing makes the downhill list run from exit to entry. Reading the uphill points and
        // then the downhill points therefore walks once around the lift, which the footprint
        // polygon relies on.
        this.m_cableDownhillPoints.Reverse();
        this.m_liftComponent.UphillCablePoint = this.m_cableUphillPoints;
        this.m_liftComponent.DownCablehillPoints = this.m_cableDownhillPoints;

        //Cable meshes
        for (int i = 1; i < this.m_sections.Count; i++)
        {
            this.m_cableMeshBuilder.AddSection(this.m_cableDownhillPoints[i-1].position, this.m_cableDownhillPoints[i].position);
            this.m_cableMeshBuilder.AddSection(this.m_cableUphillPoints[i-1].position, this.m_cableUphillPoints[i].position);
        }
        this.m_cableMeshBuilder.Complete();
        this.m_cableObject.transform.position = Vector3.zero;

        //collision with lift path
        Polygon poly = null;
        // Ground lifts widen the footprint by 4 units on each side: uphill points move along
        // sideRight and downhill points move the opposite way.
        if (m_template.IsGroundLift)
        {
            Vector2 liftDirNormalized = (parameters.ExitPosition - parameters.EntryPosition);
            liftDirNormalized.Normalize();
            Vector2 sideRight = VectorHelper.OrthogonalRight(liftDirNormalized);
            int liftExtraWidth = 4;

            List<Vector2> vertices = new List<Vector2>();
            vertices.AddRange(m_cableUphillPoints.Select(transform => transform.position.ToHorizontal() + sideRight * liftExtraWidth));
            vertices.AddRange(m_cableDownhillPoints.Select(transform => transform.position.ToHorizontal() - sideRight * liftExtraWidth));
            poly = new Polygon(vertices);
        }
        else
        {
            List<Vector2> vertices = new List<Vector2>();
            vertices.AddRange(m_cableUphillPoints.Select(transform => transform.position.ToHorizontal()));
            vertices.AddRange(m_cableDownhillPoints.Select(transform => transform.position.ToHorizontal()));
            poly = new Polygon(vertices);
        }
        // The polygon is in world horizontal coordinates, so the collision object is kept at the
        // origin.
        this.m_liftComponent.LiftPathCollision.transform.position = Vector3.zero;

        this.m_liftComponent.LiftPathCollision.SetShape(new PolygonShape() { Polygon = poly });
        
        // Ground lifts also occupy the NavigationBlocked layer and are blocked by navigation.
        // Aerial lifts are instead allowed over rocks, navigation zones and navigation paths.
        if (m_template.IsGroundLift)
        {
            this.m_liftComponent.LiftPathCollision.Layer = (LayerMask)Game.Data.Layers.ConstructionAerial | Game.Data.Layers.NavigationBlocked;
            this.m_liftComponent.LiftPathCollision.ConstructionFlags = CollisionConstructionFlags.BlockedByNavigation |
                                                                       CollisionConstructionFlags.BlockedByGroundConstructions |
                                                                       CollisionConstructionFlags.BlockedByAerialConstructions;
        }
        else
        {
            this.m_liftComponent.LiftPathCollision.Layer = Game.Data.Layers.ConstructionAerial;
            this.m_liftComponent.LiftPathCollision.ConstructionFlags = CollisionConstructionFlags.BlockedByGroundConstructions |
                                                                       CollisionConstructionFlags.BlockedByAerialConstructions | 
                                                                       CollisionConstructionFlags.CanBuildOnRocks |
                                                                       CollisionConstructionFlags.CanBuildOnNavigationZone | 
                                                                       CollisionConstructionFlags.CanBuildOnNavigationPath;
        }
        
        
        

        //Audio
        this.m_liftComponent.MechanicAudio = this.m_mechanicAudioObject;
        this.m_liftComponent.EngineAudio = this.m_engineAudioObject;

    }

    private List<Vector2> CreateTowerPoints(Vector2 liftStart, Vector2 liftExit)
    {
        List<int> indices = new List<int>();
        List<int> indexBuffer = new List<int>();
        List<Vector3> terrainPos = new List<Vector3>();

        float divisionDistNoShrink = 2f;
        // Samples the straight line about every 2 units, and the +0.01 keeps the count at 2 or
        // more even for coincident points. Example: a 100-unit lift gives ceil(50.005) + 1 = 52
        // samples, with 51 gaps of about 1.96 units.
        int divisionCount = Mathf.CeilToInt((Vector2.Distance(liftStart, liftExit) + 0.01f) / divisionDistNoShrink) + 1;

        for (int i = 0; i < divisionCount; i++)
        {
            float progress = MathHelper.Map(0f, divisionCount - 1, 0f, 1f, i);
            Vector2 pos = Vector2.Lerp(liftStart, liftExit, progress);
            // RaycastObstacles supplies the height of each sample, and the tower costs read those
            // heights.
            terrainPos.Add(World.Terrain.RaycastObstacles(pos));
        }

        LiftBuildingUtils.PlaceTowers(m_template, terrainPos, indices, indexBuffer);

        // Keeps only the chosen samples, in path order, flattened to the horizontal plane.
        return indices.Select(i => terrainPos[i].ToHorizontal()).ToList();
    }

    private LiftSectionComponent CreateTower(Vector2 position, float angleRad)
    {
        Vector3 pos = World.Terrain.RaycastObstacles(position);
        LiftSectionComponent tower = this.m_towerPool.Activate();
        tower.transform.position = pos;
        tower.transform.rotation = Quaternion.Euler(0, Mathf.Rad2Deg * angleRad, 0);
        return tower;
    }

    private LiftSectionComponent CreateTowerSurfaceLift(Vector2 position, float angleRad)
    {
        Vector3 pos = World.Terrain.Project(position);
        LiftSectionComponent tower = this.m_towerPool.Activate();
        tower.transform.position = pos;
        tower.transform.rotation = Quaternion.Euler(0, Mathf.Rad2Deg * angleRad, 0);
        return tower;
    }

    /// <summary>
    /// Stations are placed on World.UnmodifiedTerrain rather than World.Terrain. They are activated
    /// here because Reset hides them.
    /// </summary>
    private LiftEntryComponent PlaceEntryStation(Vector2 position, float angleRad)
    {
        Vector3 pos = World.UnmodifiedTerrain.Project(position);
        this.m_entryStation.transform.position = pos;
        this.m_entryStation.transform.rotation = Quaternion.Euler(0, Mathf.Rad2Deg * angleRad, 0);
        this.m_entryStation.gameObject.SetActive(true);

        return this.m_entryStation;
    }

    private LiftSectionComponent PlaceExitStation(Vector2 position, float angleRad)
    {
        Vector3 pos = World.UnmodifiedTerrain.Project(position);
        this.m_exitStation.transform.position = pos;
        this.m_exitStation.transform.rotation = Quaternion.Euler(0, Mathf.Rad2Deg * angleRad, 0);
        this.m_exitStation.gameObject.SetActive(true);
        return this.m_exitStation;
    }

    /// <summary>
    /// Builds one standalone cable object under CablesObject with CableMeshBuilder, separate from
    /// the shared cable mesh that Build fills. The caller owns the returned object.
    /// </summary>
    public GameObject CreateCable(Transform startTransform, Transform endTransform)
    {
        GameObject gameObject = new GameObject("Cable");
        gameObject.transform.parent = m_liftComponent.CablesObject.transform;
        Mesh mesh = CableMeshBuilder.CreateCable(startTransform.position, endTransform.position, 0.125f);
        mesh.name = "Cable";
        MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
        MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;
        meshRenderer.material = m_template.CableMaterial;
        return gameObject;
    }
}
