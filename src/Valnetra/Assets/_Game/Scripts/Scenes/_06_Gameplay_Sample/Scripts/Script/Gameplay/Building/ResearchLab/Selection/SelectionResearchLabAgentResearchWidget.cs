/*
 * Shows the current global research rather than one tied to an agent. Each frame it sets the
 * localized name from the current research and toggles between the empty and active layouts.
 * OnMoreDetails opens the research screen.
 */
using UnityEngine;

public class SelectionResearchLabAgentResearchWidget : MonoBehaviour
{
    [SerializeField]
    I2.Loc.Localize m_NameLocalize;
    [SerializeField]
    GameObject m_NoResearchLayout;
    [SerializeField]
    GameObject m_ActiveResearchLayout;
    [SerializeField]
    ScreenStats m_ResearchScreen;
    
    public void Inflate()
    {
        UpdateStatus();
    }

    void Update()
    {
        var research = Game.ResearchService.GetCurrentResearch();
        // The name term changes only when the researchable is a Researchable; otherwise the
        // previous term stays.
        if (research != null && research.Researchable is Researchable)
            m_NameLocalize.Term = (research.Researchable as Researchable).NameKey;
        UpdateStatus();
    }

    void UpdateStatus()
    {
        var research = Game.ResearchService.GetCurrentResearch();

        m_NoResearchLayout.SetActive(research == null);
        m_ActiveResearchLayout.SetActive(research != null);
    }

    public void OnMoreDetails()
    {
        if (Interface.UIService)
        {
            Interface.UIService.Show(m_ResearchScreen);
            // The message is sent after Show, so the screen is already open when it receives it.
            Interface.UIService.SendMessageToScreen("t:researches");
        }
    }
}
