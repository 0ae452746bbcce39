/*
 * Merges a village house's child meshes into one when the building starts. Each child MeshFilter's
 * mesh is baked with its world matrix into a single Mesh, and the child objects are destroyed. A
 * new "Mesh" child then renders the result with the first child's material.
 */
using DORBEDEX.Unity;
using UnityEngine;

public class VillageHouseScript : BaseBuildingScript
{
    public override void OnStart()
    {
        MeshFilter[] filters = BuildingComponent.GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[filters.Length];
        // The array is allocated before the empty check. With no filters it is zero-length, and
        // the method returns leaving the building untouched.
        if (filters.Length == 0)
        {
            return;
        }

        // One material is used for the whole merged mesh, so every child renders with the first
        // child's material. The first filter needs a MeshRenderer.
        Material mat = filters[0].GetComponent<MeshRenderer>().sharedMaterial;
        for (int i = 0; i < filters.Length; i++)
        {
            combine[i].mesh = filters[i].sharedMesh;
            combine[i].transform = filters[i].transform.localToWorldMatrix;
            // Object.Destroy takes effect at the end of the frame, so the meshes already read from
            // these filters stay usable for CombineMeshes below.
            GameObject.Destroy(filters[i].gameObject);
        }

        Mesh mesh = new Mesh();
        mesh.CombineMeshes(combine);

        GameObjectBuilder gobuilder = new GameObjectBuilder(name: "Mesh", parent: BuildingComponent.gameObject);
        gobuilder.AddMeshRenderer(mesh, mat);
        // Vertices were baked in world space through localToWorldMatrix, so the new object is
        // placed at the world origin with no rotation to keep them where they were.
        gobuilder.GameObject.transform.position = Vector3.zero;
        gobuilder.GameObject.transform.rotation = Quaternion.identity;
        gobuilder.GameObject.transform.localScale = Vector3.one;
    }

    public override IBuildingScript Clone()
    {
        return new VillageHouseScript();
    }
}
