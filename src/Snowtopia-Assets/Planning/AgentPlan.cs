/*
 * Plan held as a queue of node and visitor-service entries, with a callback that reports failure
 * or success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AgentPlan
{
    public class PlanEntry
    {
        public NavigationNode EntryNode;
        public IVisitorNodeService VisitorService;
    }

    public enum PlanResult
    {
        Failed,
        Succeed
    }

    public Queue<PlanEntry> Entries;
    public Action<PlanResult> OnPlanComplete;
}
