/*
 * Colours a link line between a start transform and one research node according to that research's
 * status. Inflate detaches from any previous end node, attaches the link to the new node,
 * subscribes to its status changes and applies the current colour at once. Unlocked and Started
 * share the active colour.
 */
using UnityEngine;

public class ResearchesResearchableLinkWidget : MonoBehaviour
{
    [SerializeField]
    LinkWidget m_Link;
    [SerializeField]
    Color m_LinkInactiveColor = Color.white;
    [SerializeField]
    Color m_LinkActiveColor = Color.white;
    [SerializeField]
    Color m_LinkDoneColor = Color.white;

    public ResearchesResearchableResearchWidget EndResearch { get; private set; }

    public void Inflate(Transform a_startRoot, ResearchesResearchableResearchWidget a_endResearch)
    {
        // On re-inflation, this drops the handler from the old end node so that node's status
        // changes stop recolouring this link.
        if (EndResearch != null)
            EndResearch.ResearchItem.OnStatusChanged -= OnStatusChanged;

        EndResearch = a_endResearch;

        m_Link.Inflate(a_startRoot, EndResearch.transform);
        EndResearch.ResearchItem.OnStatusChanged += OnStatusChanged;

        // Passes the current status as both arguments to set the initial colour; only the new
        // status is read.
        OnStatusChanged(EndResearch.ResearchItem.Status, EndResearch.ResearchItem.Status);
    }

    void OnStatusChanged(ResearchItem.EResearchStatus a_previousStatus, ResearchItem.EResearchStatus a_newStatus)
    {
        // A status outside the four handled cases leaves the colour unchanged.
        switch (a_newStatus)
        {
            case ResearchItem.EResearchStatus.Locked:
            {
                m_Link.SetColor(m_LinkInactiveColor);
                break;
            }
            case ResearchItem.EResearchStatus.Unlocked:
            {
                m_Link.SetColor(m_LinkActiveColor);
                break;
            }
            case ResearchItem.EResearchStatus.Started:
            {
                m_Link.SetColor(m_LinkActiveColor);
                break;
            }
            case ResearchItem.EResearchStatus.Finished:
            {
                m_Link.SetColor(m_LinkDoneColor);
                break;
            }
        }
    }
}
