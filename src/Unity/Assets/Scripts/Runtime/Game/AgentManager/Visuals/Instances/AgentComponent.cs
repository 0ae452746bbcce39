using UnityEngine;

// Root of an agent prefab: shown for agents at full LOD, and giving the mesh and material drawn instanced further away;
// its selection collider (layer Selection_Agent) leads the selection tool to the agent it shows.
public class AgentComponent : MonoBehaviour, IRaycastTarget
{
    public VisitorComponent VisitorComponent;
    public Material LodMaterial;
    public Mesh LodMesh;
    public AgentLodInfo LodInfo;

    public ISelectable Selectable => Game.ResortService.Visitors.Find(x => x.Agent.Component == this)?.Agent.Selectable;
}
