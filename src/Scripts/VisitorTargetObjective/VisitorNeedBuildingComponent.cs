/*
 * Scene component that shows or hides three signs on a visitor-need building: no workers, closed
 * and under construction. Initialise stores the building script and creates one sign holder per
 * sign on the shared signs controller. Each setter then puts its sign on its holder, or clears it
 * with null.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class VisitorNeedBuildingComponent : SerializedMonoBehaviour
{
    [SerializeField, TitleGroup("Signs - General")]
    SignsController m_SignsController;

    [SerializeField]
    SignWidget m_NoWorkersSign;
    SignHolder m_NoWorkersSignHolder;
    
    [SerializeField]
    SignWidget m_CloseSign;
    SignHolder m_CloseSignHolder;

    [SerializeField]
    SignWidget m_BuildingSign;
    SignHolder m_BuildingSignHolder;

    VisitorNeedBuildingScript m_Building;

    internal void Initialise(VisitorNeedBuildingScript a_script)
    {
        m_Building = a_script;

        m_NoWorkersSignHolder = new SignHolder(m_SignsController);
        m_CloseSignHolder = new SignHolder(m_SignsController);
        m_BuildingSignHolder = new SignHolder(m_SignsController);
    }

    public void SetBuilding(bool a_state)
    {
        // Initialise must run first: only clearing this sign tolerates a missing holder, while
        // showing it and the other setters need the holder created.
        if (a_state)
            m_BuildingSignHolder.SetSign(m_BuildingSign);
        else
            m_BuildingSignHolder?.SetSign(null);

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
