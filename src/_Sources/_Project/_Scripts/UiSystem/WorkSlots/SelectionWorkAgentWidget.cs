/*
 * Base widget for selecting a work agent; Inflate only stores the agent, and the name argument is
 * unused here.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SelectionWorkAgentWidget : SerializedMonoBehaviour
{
    public WorkAgent Agent { get; protected set; }

    public virtual void Inflate(WorkAgent a_agent, string a_name)
    {
        Agent = a_agent;
    }
}
