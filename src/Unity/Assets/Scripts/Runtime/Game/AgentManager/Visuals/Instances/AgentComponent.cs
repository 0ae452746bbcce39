using UnityEngine;

// Root of an agent prefab: shown for agents at full LOD, and giving the mesh and material drawn instanced further away.
public class AgentComponent : MonoBehaviour
{
    public VisitorComponent VisitorComponent;
    public Material LodMaterial;
    public Mesh LodMesh;
    public AgentLodInfo LodInfo;
}
