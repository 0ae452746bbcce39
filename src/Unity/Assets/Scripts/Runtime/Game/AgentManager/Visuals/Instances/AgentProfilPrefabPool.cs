/*
 * Wraps one PrefabPool built from the AgentComponent on a single visitor profile's prefab.
 * Activate and Release are forwarded to it unchanged, and nothing else is tracked.
 */
using DORBEDEX.Unity;
using UnityEngine;

public class AgentProfilPrefabPool
{
    private PrefabPool<AgentComponent> m_prefabPool;
    private VisitorProfile m_profile;

    public AgentProfilPrefabPool(VisitorProfile profile)
    {
        m_profile = profile;
        AgentComponent agentPrefab = profile.Prefab.GetComponent<AgentComponent>();
        m_prefabPool = new PrefabPool<AgentComponent>(null, agentPrefab);
    }

    public AgentComponent Activate()
        => m_prefabPool.Activate();

    public void Release(AgentComponent agentCmp)
        => m_prefabPool.Release(agentCmp);
}
