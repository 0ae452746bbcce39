/*
 * Attaches an agent to one seat of a lift chair. Attaching marks the seat taken on the shared
 * chair component and detaching frees it. UpdateAgentTransformAndAnimation pins the agent to the
 * seat in a seated pose. It reads the stored agent, so NotifyAgentAttached must come first.
 */
using DORBEDEX;
using UnityEngine;

public class LiftChairAttachementTarget : IAgentAttachementTarget
{
    LiftChairComponent m_chairComponent;
    int m_seatIndex;
    Agent m_agent;
    public Transform Transform => m_chairComponent.Seats[m_seatIndex];
    public Agent Agent => m_agent;
    public LiftChairAttachementTarget(LiftChairComponent chairCmp, int seatIndex)
    {
        m_chairComponent = chairCmp;
        m_seatIndex = seatIndex;
    }
    public void UpdateAgentTransformAndAnimation()
    {
        Vector3 offset = -Vector3.up * 0.4f;
        GameObject pelvis = m_agent.Visitor.Component?.AnimationController?.PelvisObject;
        if (pelvis != null)
            offset = -(pelvis.transform.position - m_agent.Visitor.Component.transform.position);
        
        m_agent.SetPositionAbsolute(Transform.position + offset);
        m_agent.SetRotation(Transform.rotation);
        m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Side, 0f);
        m_agent.AnimationSystem.SetParam(EVisitorAnimationParam.Speed, 0);
        m_agent.AnimationSystem.SetState(m_agent.AnimationSystem.States.Seated);
    }
    public void NotifyAgentAttached(Agent agent)
    {
        m_agent = agent;
        m_chairComponent.SeatTaken[m_seatIndex] = true;
    }
    public void NotifyAgentDettached()
    {
        m_agent = null;
        m_chairComponent.SeatTaken[m_seatIndex] = false;
    }
}
