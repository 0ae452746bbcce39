/*
 * Sets up a ski-center building. On creation it builds one SkiCenterServiceSystem for the building
 * and registers a node service wrapping that system on the navigation node named "Node". Only then
 * does the base creation run.
 */
using UnityEngine;
using DORBEDEX;
using Sirenix.OdinInspector;

public class SkiCenterScript : BaseBuildingScript
{
    private SkiCenterServiceSystem m_agentSystem;

    public override void OnCreate()
    {
        m_agentSystem = new SkiCenterServiceSystem(this);

        NavigationNode node = BuildingController.GetNodeByName("Node");
        SkiCenterNodeService nodeService = new SkiCenterNodeService(m_agentSystem, node);
        node.RegisterService(nodeService);
        base.OnCreate();
    }

    public override IBuildingScript Clone()
    {
        return new SkiCenterScript();
    }
}
