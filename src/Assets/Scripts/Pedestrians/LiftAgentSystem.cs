/*
 * Moves visitor agents through one lift: it queues them, seats them on chairs and releases them at
 * the top. AgentHandles and m_agentStates are parallel lists that share one index per agent. Each
 * state object is shared with the waiting queue, so a change made through either is seen by both.
 * Chair events from LiftChairSystem drive boarding (OnChairBegin) and arrival (OnChairArrive).
 * Update renumbers the queue when it is dirty, checks the long-line notification and places or
 * ticks every unfinished agent. Closing the lift fails everyone still waiting and empties the
 * queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX;
using DORBEDEX.Unity;
using UnityEngine;


public class LiftAgentSystem : IAgentSystem
{
    /// <summary>
    /// Tracks which agent sits in each seat of one chair, with null for an empty seat.
    /// </summary>
    private struct ChairInfo
    {
        public IAgentSystemHandle[] Handles;
    }

    private List<LiftAgentSystemSaveData.V1> m_agentStates;
    /// <summary>
    /// Waiting agents in boarding order, with the front boarding first.
    /// </summary>
    private Queue<LiftAgentSystemSaveData.V1> m_waitingLineQueue;
    private IterationBuffer<ChairInfo> m_chairInfos;

    private Lift m_lift;
    private LiftChairSystem m_chairSystem;
    /// <summary>
    /// Dirty flag raised by registration, removal and boarding, so the queue is renumbered at most
    /// once per Update.
    /// </summary>
    private bool m_updateQueue = false;
    private float m_previousPercent = 0f;

    /// <summary>
    /// x is the percentage below which the long-line notification is cleared, and y is the
    /// percentage above which it is raised.
    /// </summary>
    private Vector2 m_waitingLinePercentNotificationRange = new Vector2(60f, 90f);

    public IGameElement Owner { get; set; }
    public Guid Guid => m_lift.BuildingController.Guid;
    public List<IAgentSystemHandle> AgentHandles { get; protected set; }
    public int WaitingLineCount => m_waitingLineQueue.Count;

    /// <summary>
    /// Seat arrays are sized once from the chairs present at construction, one slot per seat of
    /// capacity.
    /// </summary>
    public LiftAgentSystem(Lift lift, LiftChairSystem chairSystem)
    {
        m_lift = lift;
        m_chairSystem = chairSystem;

        AgentHandles = new List<IAgentSystemHandle>();
        m_agentStates = new List<LiftAgentSystemSaveData.V1>();
        m_waitingLineQueue = new Queue<LiftAgentSystemSaveData.V1>();
        m_chairInfos = new IterationBuffer<ChairInfo>(m_chairSystem.Chairs.Count);
        m_chairSystem.OnChairArriveUphill += OnChairArrive;
        m_chairSystem.OnChairBeginUphill += OnChairBegin;

        for (int iChair = 0; iChair < m_chairSystem.Chairs.Count; iChair++)
        {
            LiftChairData chair = m_chairSystem.Chairs[iChair];
            m_chairInfos.Items[iChair].Handles = new IAgentSystemHandle[chair.Capacity];
        }
    }

    #region ISimulationSystem

    public void Update(float deltaTime)
    {
        // While the lift is closed, every agent still waiting gets a failure at the entry node and
        // the queue is emptied. Seated riders carry on.
        if (m_lift.GameplayData.IsOpen == false)
        {
            for (int iAgent = 0; iAgent < AgentHandles.Count; iAgent++)
            {
                var handle = AgentHandles[iAgent];
                var agentState = m_agentStates[iAgent];
                if (agentState.Complete == false && agentState.Seated == false)
                {
                    handle.NotifyFailure(m_lift.NavigationEntryNode);
                }
            }
            m_waitingLineQueue.Clear();
        }
        if (m_updateQueue)
        {
            // Renumbers the queue from 0 at the front; SetTransformInQueue turns these numbers
            // into positions.
            for (int i = 0; i < m_waitingLineQueue.Count; i++)
            {
                m_waitingLineQueue.ElementAt(i).QueueNumber = i;
            }
            CheckWaitingLine();
            m_updateQueue = false;
        }
        for (int iAgent = 0; iAgent < AgentHandles.Count; iAgent++)
        {
            var handle = AgentHandles[iAgent];
            var agentState = m_agentStates[iAgent];
            if (agentState.Complete == false)
            {
                if (agentState.Seated == false)
                {
                    // The trigger receives the waiting time from before this frame's increment,
                    // together with this frame's delta.
                    agentState.WaitingTime += deltaTime;
                    handle.Agent.Visitor.GameplayController.TriggerLiftWaitingLine(m_lift, agentState.WaitingTime - deltaTime,
                        deltaTime);
                    SetTransformInQueue(handle, agentState.QueueNumber);
                }
                else
                {
                    handle.Agent.Visitor.GameplayController.TriggerLift(m_lift, deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Maps a queue number to a slot in the template's blocks. Each block holds column × row slots,
    /// fills row by row and sits behind the blocks before it. With blocks {3×2, 2×4}, number 7
    /// skips the first block (slots 0 to 5) and lands at offset 1 of the second, so iRow = 2 + 1/2
    /// = 2 and iCol = 1. That puts the agent 2.8 units behind the entry and 0.7 units to the side.
    /// Numbers past the last block keep adding rows at the last block's width.
    /// </summary>
    public void SetTransformInQueue(IAgentSystemHandle handle, int queueNumber)
    {
        //Setup la column avec la ligne la plus adapté
        WaitingLineColum currentcolumn = null;
        var startQueueRange = 0;
        var rangeBeforeActualCol = 0;
        for (int j = 0; j < m_lift.Template.WaitingLineColumnCount.Length; j++)
        {
            var endQueueRange = startQueueRange +
                          (m_lift.Template.WaitingLineColumnCount[j].column * m_lift.Template.WaitingLineColumnCount[j].row);
            currentcolumn = m_lift.Template.WaitingLineColumnCount[j];
            if (queueNumber >= startQueueRange && queueNumber < endQueueRange)
            {
                break;
            }

            rangeBeforeActualCol += currentcolumn.row;
            startQueueRange = endQueueRange;
        }

        var queueNumberColumn = queueNumber - startQueueRange;
        var queueCount = currentcolumn.column;
        var entryPosition = m_lift.Parameters.EntryPosition;

        // The queue is anchored at the entry station's queue entry point when a station exists;
        // otherwise it uses the raw entry position.
        if (m_lift.LiftComponent.EntryStation != null)
        {
            entryPosition = m_lift.LiftComponent.EntryStation.m_QueueEntryComponent.position.ToHorizontal();
        }

        var gradient = (m_lift.Parameters.ExitPosition - entryPosition).normalized;
        var orhto = gradient.OrthogonalLeft();
        var offset = 1.4f;
        int iRow = rangeBeforeActualCol + queueNumberColumn / queueCount;
        int iCol = queueNumberColumn % queueCount;
        var offsetMultiRow = -gradient * offset * iRow;

        // Centers the columns on the lift axis: with 3 columns the offsets are -1, 0 and +1 times
        // 1.4.
        var offsetCentered = (-(queueCount - 1) / 2f + iCol) * offset * orhto;

        var agentPosition = entryPosition + offsetMultiRow + offsetCentered;
        handle.Agent.LocomotionSystem.Teleport(agentPosition, gradient);
    }

    #endregion

    public void RegisterAgent(IAgentSystemHandle handle)
    {
        var agentState = new LiftAgentSystemSaveData.V1()
        {
            WaitingTime = 0,
            Seated = false,
            Complete = false,
        };
        // Fresh agents notify the start of the waiting line. Agents restored from a save through
        // the other overload do not.
        RegisterAgent(handle, agentState);
        handle.Agent.Visitor.GameplayController.NotifyStartLiftWaitingLine(m_lift);
        m_updateQueue = true;
    }

    public void RegisterAgent(IAgentSystemHandle handle, SaveDataBlock saveState)
    {
        var agentState = saveState.As<LiftAgentSystemSaveData.V1>();
        RegisterAgent(handle, agentState);
    }

    private void RegisterAgent(IAgentSystemHandle handle, LiftAgentSystemSaveData.V1 agentState)
    {
        AgentHandles.Add(handle);
        m_agentStates.Add(agentState);

        // Completed agents are kept in the lists but take no seat and no queue place.
        if (agentState.Complete)
        {
            return;
        }

        if (agentState.Seated == false)
        {
            m_waitingLineQueue.Enqueue(agentState);
        }

        if (agentState.Seated)
        {
            // Restored riders are reattached to their saved chair and seat.
            AddAgentToSeat(handle, agentState.Chair, agentState.Seat);
        }

        m_updateQueue = true;
    }

    public void UnregisterAgent(IAgentSystemHandle handle)
    {
        // The handle must already be registered: IndexOf returns -1 otherwise, and indexing the
        // state list with -1 throws.
        int i = AgentHandles.IndexOf(handle);
        var state = m_agentStates[i];
        if (state.Seated == false)
        {
            // Rebuilds the queue without this one state and keeps the others in order.
            m_waitingLineQueue =
                new Queue<LiftAgentSystemSaveData.V1>(m_waitingLineQueue.Where(a => a != state));
        }
        else
        {
            RemoveAgentFromSeat(handle, state.Chair, state.Seat);
            state.Seated = false;
            state.Complete = true;
        }

        // Both lists are changed by the same removal at the same index, which keeps them aligned.
        AgentHandles.SwapRemove(i);
        m_agentStates.SwapRemove(i);
        m_updateQueue = true;
    }

    public void CompleteAllAgents()
    {
        for (int iAgent = 0; iAgent < AgentHandles.Count; iAgent++)
        {
            var handle = AgentHandles[iAgent];
            var agentState = m_agentStates[iAgent];
            if (agentState.Seated == false)
            {
                // A waiting agent is sent to the first other node in the entry node's zone. This
                // is null when the entry has no zone or only one node.
                var other = m_lift.NavigationEntryNode.Zone?.Nodes.FirstOrDefault(n => n != m_lift.NavigationEntryNode);
                handle.NotifyFailure(other);
            }
            else
            {
                // Riders are taken off their seat, marked complete, put back at the entry and
                // failed at the entry node.
                RemoveAgentFromSeat(handle, agentState.Chair, agentState.Seat);
                agentState.Seated = false;
                agentState.Complete = true;
                handle.Agent.LocomotionSystem.Teleport(m_lift.Parameters.EntryPosition);
                handle.NotifyFailure(m_lift.NavigationEntryNode);
            }

            m_waitingLineQueue.Clear();
        }
    }

    /// <summary>
    /// Fills seats 0 upward from the front of the queue and stops early when it runs dry: a 4-seat
    /// chair with 2 agents waiting fills seats 0 and 1.
    /// </summary>
    private void OnChairBegin(LiftChairData chairData)
    {
        int iChair = chairData.Index;
        for (int i = 0; i < chairData.Capacity; i++)
        {
            if (m_waitingLineQueue.Count == 0)
            {
                break;
            }

            var state = m_waitingLineQueue.Dequeue();
            // The state's index in m_agentStates is the handle's index in AgentHandles.
            int iHandle = m_agentStates.IndexOf(state);
            var handle = AgentHandles[iHandle];

            AddAgentToSeat(handle, iChair, i);

            state.Chair = iChair;
            state.Seat = i;
            state.Seated = true;
        }
        m_updateQueue = true;
    }

    private void CheckWaitingLine()
    {
        if (Interface.NotificationSystem == null)
        {
            return;
        }

        // The line is measured against a fixed 24 agents: 22 waiting gives 91.7%. The notification
        // is raised only when the percentage crosses above 90 and cleared only when it crosses
        // below 60 (15 to 14 agents gives 62.5% to 58.3%). Between the two thresholds it stays as
        // it is.
        var percent = ((float)this.WaitingLineCount / 24) * 100f;

        if(m_previousPercent < m_waitingLinePercentNotificationRange.y && percent > m_waitingLinePercentNotificationRange.y)
        {
            Interface.NotificationSystem.NotifierWaitingLineTooLong.RegisterNotifier(m_lift.BuildingController.Guid, ((m_lift.BuildingController.Script as LiftScript).m_ActionZoom));
        }
        else if (m_previousPercent > m_waitingLinePercentNotificationRange.x && percent < m_waitingLinePercentNotificationRange.x)
        {
            Interface.NotificationSystem.NotifierWaitingLineTooLong.UnregisterNotifier(m_lift.BuildingController.Guid);
        }
        m_previousPercent = percent;
    }

    private void OnChairArrive(LiftChairData chairData)
    {
        int iChair = chairData.Index;

        for (int i = 0; i < chairData.Capacity; i++)
        {
            // Only occupied seats are processed.
            var handle = m_chairInfos.Items[iChair].Handles[i];
            if (handle != null)
            {
                // The seat's sideways offset from the lift axis is diff minus its projection onto
                // the lift direction. Each rider lands 2 units past the exit node at that same
                // offset, so riders who sat side by side stay side by side.
                var agentTargetPosition = m_chairSystem.Chairs[iChair].AttachementTargets[i].Agent.SimulationPosition2D;
                var liftDirection = (m_lift.ExitPosition.ToHorizontal() - m_lift.EntryPosition.ToHorizontal()).normalized;
                var diff = agentTargetPosition - m_lift.EntryPosition.ToHorizontal();
                var proj = Math2D.Project(diff, liftDirection);
                var offset = liftDirection * 2 + diff - proj;

                // The rider is detached before the teleport, and the seat is freed before success
                // is reported.
                RemoveAgentFromSeat(handle, iChair, i);
                handle.Agent.LocomotionSystem.Teleport(m_lift.NavigationExitNode.Position + offset);

                handle.NotifySuccess();
                var index = AgentHandles.IndexOf(handle);
                var state = m_agentStates[index];
                state.Seated = false;
                state.Complete = true;
            }
        }

    }

    /// <summary>
    /// Moves the visitor from the waiting line onto the ride and records it in the seat table that
    /// OnChairArrive reads.
    /// </summary>
    private void AddAgentToSeat(IAgentSystemHandle handle, int iChair, int iSeat)
    {
        handle.Agent.Visitor.GameplayController.NotifyEndLiftWaitingLine(m_lift);
        handle.Agent.Visitor.GameplayController.NotifyStartLift(m_lift);
        handle.Agent.LocomotionSystem.AttachTo(m_chairSystem.Chairs[iChair].AttachementTargets[iSeat]);
        m_chairInfos.Items[iChair].Handles[iSeat] = handle;
    }


    /// <summary>
    /// The reverse of AddAgentToSeat: it ends the ride, detaches the agent and frees the seat slot.
    /// </summary>
    private void RemoveAgentFromSeat(IAgentSystemHandle handle, int iChair, int iSeat)
    {
        handle.Agent.Visitor.GameplayController.NotifyEndLift(m_lift);
        handle.Agent.LocomotionSystem.Dettach();
        m_chairInfos.Items[iChair].Handles[iSeat] = null;
    }

    /// <summary>
    /// Saves the shared state object, including its queue number, chair and seat, which
    /// RegisterAgent's save overload reads back.
    /// </summary>
    public SaveDataBlock GetAgentSaveData(IAgentSystemHandle handle)
    {
        var i = this.AgentHandles.IndexOf(handle);
        var agentState = m_agentStates[i];
        return SaveUtility.AsDataBlock(agentState);
    }
}
