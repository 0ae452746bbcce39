/*
 * Exit-side sign handling without fences. Initialise creates one SignHolder per sign on the shared
 * SignsController, after which the two setters show the assigned sign or clear it by passing null.
 */
using UnityEngine;

public class SlopeExitComponent : MonoBehaviour
{
    [Header("Signs - Generals")]
    [SerializeField]
    private SignsController m_SignsController = default;
    [SerializeField]
    private SignWidget m_NoIssueSign = default;
    SignHolder m_NoIssueSignHolder;

    [SerializeField]
    private SignWidget m_BuildingSign = default;
    SignHolder m_BuildingSignHolder;

    public void Initialise()
    {
        m_NoIssueSignHolder = new SignHolder(m_SignsController);
        m_BuildingSignHolder = new SignHolder(m_SignsController);
    }

    public void SetNotConnectedSign(bool a_isConnected)
    {
        if (a_isConnected)
        {
            m_NoIssueSignHolder.SetSign(m_NoIssueSign);
        }
        else
        {
            m_NoIssueSignHolder.SetSign(null);
        }
    }

    /// <summary>
    /// Showing the sign requires Initialise to have run, while clearing is skipped quietly if the
    /// holder is still unset.
    /// </summary>
    public void SetBuildingSign (bool a_state)
    {
        if(a_state)
        {
            m_BuildingSignHolder.SetSign(m_BuildingSign);
        } else
        {
            m_BuildingSignHolder?.SetSign(null);
        }
    }

}
