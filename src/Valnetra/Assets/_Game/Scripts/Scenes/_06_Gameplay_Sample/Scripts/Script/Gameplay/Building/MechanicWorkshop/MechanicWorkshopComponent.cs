/*
 * Unity view component of a mechanic workshop that shows or clears world signs: no workers,
 * closed, under construction, and one intervention sign chosen per agent state from a serialized
 * dictionary. Initialise must run first, because it creates one SignHolder per sign on the shared
 * SignsController. Each Set method then hands its holder either a sign or null.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class MechanicWorkshopComponent : SerializedMonoBehaviour
{
    #region Members

    #region Signs - General

    [TitleGroup("Signs - General")]
    [SerializeField]
    SignsController m_SignsController;

    [SerializeField]
    SignWidget m_NoWorkersSign; SignHolder m_NoWorkersSignHolder;

    [SerializeField]
    SignWidget m_CloseSign; SignHolder m_CloseSignHolder;

    [SerializeField]
    SignWidget m_BuildingSign; SignHolder m_BuildingSignHolder;

    #endregion

    #region Signs - Intervention

    SignHolder m_InterventionSignHolder;
    [TitleGroup("Signs - Intervention")]
    [OdinSerialize]
    Dictionary<EAgentState, SignWidget> m_InterventionSign = new Dictionary<EAgentState, SignWidget>();

    #endregion

    MechanicWorkshopScript m_Building;

    /// <summary>
    /// Starts at default(EAgentState), so a first call with that value is skipped unless it is
    /// forced.
    /// </summary>
    EAgentState m_previousState;

    #endregion

    #region Methods
    
    internal void Initialise(MechanicWorkshopScript a_script)
    {
        m_Building = a_script;

        m_NoWorkersSignHolder = new SignHolder(m_SignsController);
        m_CloseSignHolder = new SignHolder(m_SignsController);
        m_InterventionSignHolder = new SignHolder(m_SignsController);
        m_BuildingSignHolder = new SignHolder(m_SignsController);
    }

    public void SetInterventionSign(EAgentState a_state, bool a_force = false)
    {
        // Repeated calls with the same state return early, which stops per-tick calls from setting
        // the sign again.
        if (m_previousState == a_state && a_force == false)
            return;

        m_previousState = a_state;
        if (m_InterventionSign.ContainsKey(a_state))
        {
            m_InterventionSignHolder.SetSign(m_InterventionSign[a_state]);
        }
        else
        {
            // A state with no entry in the dictionary clears the sign.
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
            // Only the clearing path tolerates a missing holder, so SetBuilding(false) before
            // Initialise does nothing.
            m_BuildingSignHolder?.SetSign(null);
        }
    }

    public void SetNoWorkersSign(bool a_state)
    {
        if (a_state)
        {
            m_NoWorkersSignHolder.SetSign(m_NoWorkersSign);
        }
        else
        {
            m_NoWorkersSignHolder.SetSign(null);
        }
    }

    public void SetCloseSign(bool a_state)
    {
        if (a_state == true)
        {
            m_CloseSignHolder.SetSign(m_CloseSign);
        }
        else
        {
            m_CloseSignHolder.SetSign(null);
        }
    }

    #endregion
}
