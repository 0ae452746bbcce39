/*
 * Shows a constructor lodge's status signs through one sign holder per kind: no workers, closed,
 * under construction, and the agents' intervention state. Initialise must run before the setters,
 * because it creates the holders. Only SetBuilding(false) tolerates holders that do not exist yet.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class ConstructorLodgeComponent : SerializedMonoBehaviour
{
    [TitleGroup("Signs - General")]
    [SerializeField]
    private SignsController m_SignsController;

    [SerializeField]
    private SignWidget m_NoWorkersSign;

    [SerializeField]
    private SignWidget m_CloseSign;

    [SerializeField]
    private SignWidget m_BuildingSign;

    [TitleGroup("Signs - Intervention")]
    [OdinSerialize]
    private Dictionary<EAgentState, SignWidget> m_InterventionSign = new Dictionary<EAgentState, SignWidget>();

    private SignHolder m_NoWorkersSignHolder;
    private SignHolder m_CloseSignHolder;
    private SignHolder m_BuildingSignHolder;
    private SignHolder m_InterventionSignHolder;

    ConstructorLodgeScript m_Building;
    /// <summary>
    /// Starts at the enum's default value, so a first call with that state is ignored unless
    /// a_force is set.
    /// </summary>
    EAgentState m_previousState;

    internal void Initialise(ConstructorLodgeScript a_script)
    {
        m_Building = a_script;

        m_NoWorkersSignHolder = new SignHolder(m_SignsController);
        m_CloseSignHolder = new SignHolder(m_SignsController);
        m_InterventionSignHolder = new SignHolder(m_SignsController);
        m_BuildingSignHolder = new SignHolder(m_SignsController);
    }

    /// <summary>
    /// Skips the update when the state has not changed since the last call, unless forced.
    /// </summary>
    public void SetInterventionSign(EAgentState a_state, bool a_force = false)
    {
        if (m_previousState == a_state && !a_force)
            return;

        m_previousState = a_state;
        if (m_InterventionSign.ContainsKey(a_state))
        {
            m_InterventionSignHolder.SetSign(m_InterventionSign[a_state]);
        }
        else
        {
            m_InterventionSignHolder.SetSign(null);
        }
    }

    public void SetBuilding(bool a_state)
    {
        if (a_state)
        {
            m_BuildingSignHolder.SetSign(m_BuildingSign);
        }
        else
        { 
            m_BuildingSignHolder?.SetSign(null);
        }
    }

    public void SetNoWorkersSign(bool a_state)
    {
        if (a_state)
            m_NoWorkersSignHolder.SetSign(m_NoWorkersSign);
        else
            m_NoWorkersSignHolder.SetSign(null);
    }

    public void SetCloseSign(bool a_state)
    {
        if (a_state)
            m_CloseSignHolder.SetSign(m_CloseSign);
        else
            m_CloseSignHolder.SetSign(null);
    }
}
