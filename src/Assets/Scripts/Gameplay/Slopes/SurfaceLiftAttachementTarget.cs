/*
 * Attaches an agent to one seat of a ground lift. Attaching and detaching flip the seat's
 * SeatTaken flag. The update places the agent exactly on the seat in a seated pose, tilted to the
 * terrain beneath it. Debug arrows show the seat's up and the terrain normal.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using UnityEngine;

public class SurfaceLiftAttachementTarget : IAgentAttachementTarget
{
    LiftChairComponent m_chairComponent;
    int m_seatIndex;
    Agent m_agent;
    public Transform Transform => m_chairComponent.Seats[m_seatIndex];
    public Agent Agent => m_agent;
    public SurfaceLiftAttachementTarget(LiftChairComponent chairCmp, int seatIndex)
    {
        m_chairComponent = chairCmp;
        m_seatIndex = seatIndex;
    }
    public void UpdateAgentTransformAndAnimation()
    {
        var info = World.Terrain.GetGeometryAt(Transform.position.ToHorizontal());
        // Up is the terrain normal, and forward is the seat's right crossed with that normal, so
        // forward lies in the ground plane at right angles to the seat's right.
        var rot = Quaternion.LookRotation(Vector3.Cross(Transform.right, info.Normal), info.Normal);

        m_agent.SetPositionAbsolute(Transform.position);
        m_agent.SetRotation(rot);

        IDebugContext debug = Core.Debug;
        debug.Renderer.Parameters.LineColor = ColorPalette.DeepGreen;
        debug.Renderer.Arrow(Transform.position, Transform.position + Transform.up * 4, 0.4f);
        debug.Renderer.Parameters.LineColor = ColorPalette.Orange;
        debug.Renderer.Arrow(Transform.position, Transform.position + info.Normal * 4, 0.4f);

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
