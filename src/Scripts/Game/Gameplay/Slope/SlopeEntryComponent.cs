/*
 * Drives the visuals at a slope's entry: one of two fence objects chosen by length, plus a
 * not-connected sign and a building sign. Each sign is shown or cleared through its own SignHolder
 * on a shared SignsController. Initialise must run before SetNotConnectedSign, which uses its
 * holder unchecked. SetBuildingSign simply does nothing while its holder is unset.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class SlopeEntryComponent : SerializedMonoBehaviour
{
    [Header("Fences")]
    [SerializeField]
    private GameObject m_Fence8M = default;
    [SerializeField]
    private GameObject m_Fence12M = default;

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
        ShowFence(-1);
        m_NoIssueSignHolder = new SignHolder(m_SignsController);
        m_BuildingSignHolder = new SignHolder(m_SignsController);
    }

    /// <summary>
    /// Activates the fence whose length equals the argument exactly, 8 or 12. Any other value, such
    /// as the -1 used by Initialise, hides both fences.
    /// </summary>
    public void ShowFence(float a_length)
    {
        m_Fence8M.SetActive(a_length == 8f);
        m_Fence12M.SetActive(a_length == 12f);
    }

    public void SetNotConnectedSign(bool a_state)
    {
        if (a_state)
        {
            m_NoIssueSignHolder.SetSign(m_NoIssueSign);
        }
        else
        {
            m_NoIssueSignHolder.SetSign(null);
        }
    }

    public void SetBuildingSign(bool a_state)
    {
        if(a_state)
        {
            m_BuildingSignHolder?.SetSign(m_BuildingSign);
        }
        else
        {
            m_BuildingSignHolder?.SetSign(null);
        }
    }

}
