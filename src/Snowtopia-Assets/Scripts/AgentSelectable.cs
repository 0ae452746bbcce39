/*
 * Tracks a selected flag for an agent and raises OnSelect or OnDeselect on every call, whatever
 * the previous state. GetContent asks the selection service for its visitor content and points it
 * at the agent's visitor.
 */
using System;

// Selection aspect of an agent: selecting it shows the visitor panel for its visitor.
public class AgentSelectable : ISelectable
{
    private bool m_selected = false;
    private Agent m_agent;
    public event Action<ISelectable> OnSelect;
    public event Action<ISelectable> OnDeselect;

    public IGameElement Owner { get; set; }
    public bool IsSelected { get => m_selected; }

    public AgentSelectable(Agent agent)
    {
        m_agent = agent;
    }

    public ISelectionContent GetContent(ISelectionService selectionService)
    {
        var content = selectionService.GetSelectionContent<VisitorSelectionContent>();
        // A null content is returned as is, with no visitor set.
        if (content != null)
            content.Visitor = m_agent.Visitor;

        return content;
    }

    public void Select()
    {
        m_selected = true;

        OnSelect?.Invoke(this);
    }

    public void Deselect()
    {
        m_selected = false;

        OnDeselect?.Invoke(this);
    }
}
