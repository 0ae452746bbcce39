/*
 * Cheat panel entry for one building. Inflate picks the building's navigation node, clears earlier
 * rows under m_Root and creates one CheatSpawnProfileWidget per profile controller, each wired
 * back to spawn at that node. OnZoom locks the camera on the building.
 */
using UnityEngine;
using UnityEngine.UI;
using DORBEDEX.Unity;

public class CheatSpawnSnowfrontWidget : MonoBehaviour
{
    [SerializeField] Text m_SnowfrontName;
    [SerializeField] CheatSpawnProfileWidget m_SpawnerModel;
    [SerializeField] Transform m_Root;

    NavigationNode m_node;
    BuildingController m_controller;

    public void Inflate(BuildingController a_controller)
    {
        m_controller = a_controller;
        // The first node component of the building's scene content is the key into its navigation
        // node map; every visitor spawned from this panel uses that node.
        m_node = a_controller.Content.m_navigationNodes[m_controller.SceneContent.NodeComponents[0]];
        m_SnowfrontName.text = m_controller.Name;

        // Walks children from the last index down, so destroying one never shifts the indices
        // still to visit; DestroyImmediate removes them before the new rows are added.
        for (int i = m_Root.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_Root.GetChild(i).gameObject);
        }

        foreach (var profileController in Game.DemoGameplayControler.ProfilControllers)
        {
            var widget = Instantiate<CheatSpawnProfileWidget>(m_SpawnerModel, m_Root);
            widget.Inflate(profileController, OnSpawnVisitorProfile);
        }
    }

    void OnSpawnVisitorProfile(DemoVisitorProfileController a_visitorProfile)
    {
        a_visitorProfile.Spawn(m_node);
    }

    public void OnZoom()
    {
        var lockTarget = new StaticCameraTarget(m_controller.BuildingComponent.transform.position, 80f);
        Interface.InterfaceService.ToTargetLock(lockTarget);
    }
}
