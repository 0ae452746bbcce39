/*
 * Steers agents that are crossing a navigation zone toward their exit node. Each registered handle
 * has an AgentInfo at the same index in a parallel buffer: registration appends to both and
 * unregistration swap-removes from both, so the indices stay aligned. Each Update picks a
 * direction per agent. Within 4 units it heads straight at the exit; otherwise it samples the exit
 * node's gradient map bilinearly, or heads for the nearest polygon point when off the map. It
 * snaps the agent onto the exit once it is within 1 unit. Per-agent state is saved and restored
 * through ZoneAgentSystemSaveData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX;
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Polygon;
using Shapes;
using UnityEngine;

public class ZoneAgentSystem : IAgentSystem, ISimulationSystem, IGameElementAspect
{
    /// <summary>
    /// Index i here and index i in m_agentInfos describe the same agent.
    /// </summary>
    public List<IAgentSystemHandle> AgentHandles { get; protected set; }
    IterationBuffer<AgentInfo> m_agentInfos;
    NavigationZone m_zone;
    
    /// <summary>
    /// From, Distance and CurrentTime are stored and saved, but Update reads only ExitNode.
    /// </summary>
    struct AgentInfo
    {
        public Vector2 From;
        public NavigationNode ExitNode;
        public float Distance;
        public float CurrentTime;
    }

    public IGameElement Owner { get; set; }
    public Guid Guid => m_zone.Guid;

    public ZoneAgentSystem(NavigationZone zone)
    {
        m_zone = zone;
        AgentHandles = new List<IAgentSystemHandle>();
        m_agentInfos = new IterationBuffer<AgentInfo>();
    }

    public void Update(float deltaTime)
    {
        for (int i = 0; i < m_agentInfos.Count; i++)
        {
            AgentInfo info = m_agentInfos.Items[i];

            // Agents whose exit node has no data in the zone's movement data are skipped this
            // frame.
            ZoneMovementData.NodeData data = m_zone.MovementData.GetNodeData(info.ExitNode);

            if (data == null)
            {
                continue;
            }

            Vector2 direction = Vector2.zero;

            // Close to the exit the gradient is bypassed and the agent heads straight at the node.
            if (Vector2.Distance(AgentHandles[i].Agent.SimulationPosition2D, info.ExitNode.Position) < 4)
            {
                Vector2 diff = info.ExitNode.Position - AgentHandles[i].Agent.SimulationPosition2D;
                direction = diff.normalized;
            }
            else if (data.GradientMap.Contains(AgentHandles[i].Agent.SimulationPosition2D))
            {
                // The four surrounding gradient vectors are blended: with fX 0.25 and fY 0.5, each
                // row is mixed 75/25 between its two cells, then the two rows are mixed half and
                // half.
                var result = data.GradientMap.GetBillinearInterpolants(AgentHandles[i].Agent.SimulationPosition2D);
                var fX = result.fX;
                var fY = result.fY;
                var topLeft = result.cell00;
                var topRight = result.cell01;
                var bottomLeft = result.cell10;
                var bottomRight = result.cell11;
                var dir1 = data.GradientMap[topLeft];
                var dir2 = data.GradientMap[topRight];
                var dir3 = data.GradientMap[bottomLeft];
                var dir4 = data.GradientMap[bottomRight];

                direction = Vector2.Lerp(Vector2.Lerp(dir1, dir2, fX), Vector2.Lerp(dir3, dir4, fX), fY).normalized;
            } 
            else 
            {
                // Off the gradient map, the agent is pulled back toward the closest point on the
                // zone polygon.
                var diff = PolygonHelper.ClosestOnPolygon(m_zone.Polygon, AgentHandles[i].Agent.SimulationPosition2D) - AgentHandles[i].Agent.SimulationPosition2D;
                direction = diff.normalized;
            }
            

            // A zero direction, for example from gradients that cancel out, leaves the current
            // locomotion unchanged.
            if (direction != Vector2.zero)
            {
                AgentHandles[i].Agent.LocomotionSystem.Walk(direction);
            }

            // Within 1 unit the agent is placed exactly on the node and the handle is told it
            // succeeded.
            if (Vector2.Distance(AgentHandles[i].Agent.SimulationPosition2D, info.ExitNode.Position) < 1)
            {
                AgentHandles[i].Agent.LocomotionSystem.Teleport(m_agentInfos.Items[i].ExitNode.Position);
                AgentHandles[i].NotifySuccess();
            }
        }
    }
    
    public void RegisterAgent(IAgentSystemHandle handle)
    {
        // A fresh entry records the start position and the straight-line distance to the target,
        // with time at zero.
        AgentInfo agentInfo = new()
        {
            From = handle.Agent.SimulationPosition2D,
            ExitNode = handle.TargetNode,
            Distance = Vector2.Distance(handle.Agent.SimulationPosition2D, handle.TargetNode.Position),
            CurrentTime = 0
        };
        RegisterAgent(handle, agentInfo);
    }

    public void RegisterAgent(IAgentSystemHandle handle, SaveDataBlock saveState)
    {
        // The exit node is stored as a Guid and resolved here through the navigation system.
        var state = saveState.As<ZoneAgentSystemSaveData.V1>();
        AgentInfo agentInfo = new()
        {
            From = state.From ,
            ExitNode = Game.NavigationSystem.GetNode(state.ExitNode),
            Distance = state.Distance,
            CurrentTime = state.CurrentTime
        };
        
        RegisterAgent(handle, agentInfo);
    }

    /// <summary>
    /// Appends to both lists in lockstep, then turns the agent toward the exit on the horizontal
    /// plane. The turn is skipped when the agent stands exactly on the exit, because LookRotation
    /// needs a non-zero vector.
    /// </summary>
    void RegisterAgent(IAgentSystemHandle handle, AgentInfo agentInfo)
    {
        AgentHandles.Add(handle);
        var agent = handle.Agent;
        var exitNode = handle.TargetNode;
        var index = m_agentInfos.Append();
        m_agentInfos.Items[index] = agentInfo;

        var horizTarget = exitNode.Position - agent.SimulationPosition2D;
        var target = VectorHelper.FromHorizontal(horizTarget);
        if (target != Vector3.zero)
        {
            agent.SetRotation(Quaternion.LookRotation(target));
        }
    }

    /// <summary>
    /// Swap-removing at the same index in both lists moves the last agent into the freed slot of
    /// each, keeping them aligned; the agent is then set idle.
    /// </summary>
    public void UnregisterAgent(IAgentSystemHandle agentHandle)
    {
        int index = AgentHandles.IndexOf(agentHandle);
        var agent = agentHandle.Agent;
        AgentHandles.SwapRemove(index);
        m_agentInfos.SwapRemove(index);
        agent.LocomotionSystem.Idle();
    }

    public void NotifyNodeRemoved(NavigationNode node)
    {
        // Walks backwards so that if NotifyFailure swap-removes the current entry, only an already
        // visited entry moves into its slot.
        for (int i = AgentHandles.Count - 1; i >= 0; i--)
        {
            if (m_agentInfos.Items[i].ExitNode == node)
            {
                // The failure reports the handle's entry node.
                AgentHandles[i].NotifyFailure(AgentHandles[i].EntryNode);
            }
        }
    }

    /// <summary>
    /// Reads the entry at the handle's index and stores the exit node by Guid, which the save-state
    /// RegisterAgent overload resolves again.
    /// </summary>
    public SaveDataBlock GetAgentSaveData(IAgentSystemHandle handle)
    {
        var index = AgentHandles.IndexOf(handle);
        return new ZoneAgentSystemSaveData.V1
        {
            CurrentTime = m_agentInfos.Items[index].CurrentTime,
            ExitNode = m_agentInfos.Items[index].ExitNode.Guid,
            From = m_agentInfos.Items[index].From,
            Distance = m_agentInfos.Items[index].Distance
        }.AsDataBlock();
    }
}
