/*
 * Rebuilds the agent list for a building. Inflate stores the agent aspect, removes every existing
 * child under m_agentsRoot and creates one widget from m_agentModel per agent, each inflated with
 * an empty name.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BuildingAgentOwnerUIControl : SerializedMonoBehaviour
{
    [Header("Agent")]
    [SerializeField]
    private Transform m_agentsRoot;

    [SerializeField]
    private SelectionWorkAgentWidget m_agentModel;

    internal BuildingAgentAspect AgentAspect { get; private set; }

    public void Inflate(BuildingAgentAspect a_agentAspect)
    {
        AgentAspect = a_agentAspect;

        // Backward loop with DestroyImmediate so old rows are gone before new ones are added and
        // the indices stay valid.
        for(int i = m_agentsRoot.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_agentsRoot.transform.GetChild(i).gameObject);
        }

        for(int i = 0; i < a_agentAspect.Agents.Count; i++)
        {
            SelectionWorkAgentWidget widget = Instantiate(m_agentModel, m_agentsRoot);
            widget.Inflate(a_agentAspect.Agents[i], "");
        }
    }
}
