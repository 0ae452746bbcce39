/*
 * Handles the exit station's signs. Start creates two holders over the shared controller, and the
 * setters show or clear the node-not-connected and building signs. The building setter silently
 * ignores calls made before Start, while the node setter needs Start to have run.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class LiftExitComponent : LiftSectionComponent
{
    [TitleGroup("Signs - General")]
    [SerializeField] private SignsController	m_SignsController;
    [SerializeField] private SignWidget			m_NodeNotConnectedSign;
    private SignHolder				m_NodeNotConnectedSignHolder;
    [SerializeField] private SignWidget			m_BuildingSign;
    private SignHolder				m_BuildingSignHolder;

    public void Start()
    {
        m_NodeNotConnectedSignHolder = new SignHolder(m_SignsController);
        m_BuildingSignHolder = new SignHolder(m_SignsController);
    }

    public void SetNodeNotConnectedSign(bool a_state)
    {
        if (a_state)
        {
            m_NodeNotConnectedSignHolder.SetSign(m_NodeNotConnectedSign);
        }
        else
        {
            m_NodeNotConnectedSignHolder.SetSign(null);
        }
    }

    public void SetBuildingSign(bool a_state)
    {
        if (a_state)
        {
            m_BuildingSignHolder?.SetSign(m_BuildingSign);
        }
        else
        {
            m_BuildingSignHolder?.SetSign(null);
        }
    }
}
