/*
 * Moves skiing visitors along a slope curve each frame and turns their progress into gameplay
 * events. Registration, either fresh from entry and exit nodes or from a save block, appends one
 * entry to each of six index-aligned collections: handles, visitors, agents and three iteration
 * buffers. Removal swaps the last entry into the freed slot in all six, so the alignment holds.
 * Update first skis each non-falling visitor and records its new curve time. It then converts
 * distance covered into satisfaction and slice-crossing triggers, and finally rebuilds the map of
 * visitors per slope slice. Save data is read back from the same buffers by handle index.
 */
using System;
using System.Collections.Generic;
using DORBEDEX;
using DORBEDEX.Unity.Geometry.Curves;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SlopeAgentSystem : IAgentSystem
{
    /// <summary>
    /// Base skiing speed; at registration each visitor gets it scaled by a random factor in
    /// 0.8–1.1, so 8.8 to 12.1.
    /// </summary>
    const float VisitorSpeed = 11f;
    /// <summary>
    /// Base wave period, scaled per visitor by a random factor in 0.7–1.2, so 35 to 60.
    /// </summary>
    const float WavePeriod = 50f;


    List<Visitor> m_visitors;
    List<Agent> m_agents;
    /// <summary>
    /// Per-visitor start and end times on the slope curve, stored at the same index as the visitor
    /// in m_visitors.
    /// </summary>
    IterationBuffer<VisitorParameters> m_visitorsParameters;
    /// <summary>
    /// Per-visitor current time, previous-frame time and distance covered since the last
    /// satisfaction trigger.
    /// </summary>
    IterationBuffer<VisitorState> m_visitorsState;
    /// <summary>
    /// Last simulated 2D position of each visitor, written only while the visitor is not falling
    /// and read back when saving.
    /// </summary>
    IterationBuffer<Vector2> m_visitorPositions;


    /// <summary>
    /// Visitors grouped by slope slice index, replaced with a new dictionary at the end of each
    /// Update.
    /// </summary>
    public Dictionary<int, List<Visitor>> m_agentsInParts { get; private set; } = new Dictionary<int, List<Visitor>>();

    Slope m_slope;
    SampledCurve m_slopeCurve;

    #region interface

    public IGameElement Owner { get; set; }
    /// <summary>
    /// The system is identified by the slope's building rather than by an id of its own.
    /// </summary>
    public Guid Guid => m_slope.BuildingController.Guid;
    public List<IAgentSystemHandle> AgentHandles { get; protected set; }

    #endregion

    public SlopeAgentSystem(Slope slope)
    {
        m_slope = slope;
        m_slopeCurve = m_slope.ControlCurve;
        AgentHandles = new List<IAgentSystemHandle>();
        m_visitors = new List<Visitor>();
        m_agents = new List<Agent>();
        m_visitorsParameters = new IterationBuffer<VisitorParameters>();
        m_visitorsState = new IterationBuffer<VisitorState>();
        m_visitorPositions = new IterationBuffer<Vector2>();
    }


    public void Update(float deltaTime)
    {
        for (int i = 0; i < m_visitors.Count; i++)
        {
            // Falling visitors keep Time and OldTime untouched this frame, so no distance is added
            // for them.
            if (m_visitors[i].Agent.LocomotionSystem.LocomotionState != AgentLocomotionState.Falling)
            {
                // OldTime must be captured before Time is overwritten below, because the second
                // loop compares the two to detect slice crossings.
                m_visitorsState.Items[i].OldTime = m_visitorsState.Items[i].Time;
                // Ski moves the agent toward the visitor's EndTime and reports whether it got
                // there.
                bool bReachedTheEnd = m_agents[i].LocomotionSystem.Ski(m_slope, m_visitorsParameters.Items[i].EndTime);
                if (bReachedTheEnd)
                {
                    AgentHandles[i].NotifySuccess();
                }

                var closestPoint = m_slopeCurve.GetClosestPoint(m_visitors[i].Agent.SimulationPosition2D);
                m_visitorsState.Items[i].Time = closestPoint.Time;
                // Time is used as a fraction of the curve, so the difference times the curve
                // length is the distance skied this frame: going from 0.20 to 0.25 on a 400-long
                // curve adds 20.
                float frameLength = (m_visitorsState.Items[i].Time - m_visitorsState.Items[i].OldTime) * m_slopeCurve.Length;
                m_visitorsState.Items[i].SatisfactionDistance += frameLength;
                m_visitorPositions.Items[i] = m_visitors[i].Agent.SimulationPosition2D;
            }
        }

        for (int i = 0; i < m_visitors.Count; i++)
        {
            // Once the accumulated distance reaches the reference length, the stretch is reported
            // and the counter restarts from zero, so any overshoot from a long frame is dropped.
            if (m_visitorsState.Items[i].SatisfactionDistance >= Game.VisitorSatisfactionCoefficients.ReferenceLength)
            {
                m_slopeCurve.GetLastIndexBefore(m_visitorsState.Items[i].Time);

                var dist = m_visitorsState.Items[i].SatisfactionDistance;
                // Converts the distance back to a curve time to find where the reported stretch
                // began: Time 0.5, distance 60 and length 400 give 0.35.
                var time = m_visitorsState.Items[i].Time - dist / m_slopeCurve.Length;

               m_visitors[i].GameplayController.TriggerSlope(m_slope, time, m_visitorsState.Items[i].Time);

                m_visitorsState.Items[i].SatisfactionDistance = 0;

            }

            // Slice indices are the distance along the curve divided by slice length, rounded up.
            // With length 400 and slice 50, OldTime 0.10 gives ceil(0.8)=1 and Time 0.13 gives
            // ceil(1.04)=2, so the visitor has entered slice 2. A frame that skips several slices
            // triggers only once, with the newest index.
            var oldSliceSectorIndex = Mathf.CeilToInt(m_visitorsState.Items[i].OldTime * m_slopeCurve.Length / Game.Data.SlopeData.SliceLength);
            var sliceSectorIndex = Mathf.CeilToInt(m_visitorsState.Items[i].Time * m_slopeCurve.Length / Game.Data.SlopeData.SliceLength);
            // The falling test matters here because a falling visitor still holds the Time/OldTime
            // pair from its last moving frame, which would otherwise fire the same crossing again.
            if (sliceSectorIndex > oldSliceSectorIndex && m_visitors[i].Agent.LocomotionSystem.LocomotionState != AgentLocomotionState.Falling)
            {
                m_visitors[i].GameplayController.TriggerSlopeFallingComputation(m_slope, m_visitorsState.Items[i].Time, sliceSectorIndex);
            }
        }
        // Runs after the satisfaction reset, so slice grouping uses the updated distance.
        GenerateAgentsInParts();
    }


    /// <summary>
    /// Each visitor is filed under the slice where its not-yet-reported stretch begins: time 0.5,
    /// length 400, distance 30 and slice 50 give ceil(170/50)=4.
    /// </summary>
    void GenerateAgentsInParts()
    {
        m_agentsInParts = new Dictionary<int, List<Visitor>>();
        for (int i = 0; i < m_visitors.Count; i++)
        {
            int index = Mathf.CeilToInt((m_visitorsState.Items[i].Time * m_slopeCurve.Length - m_visitorsState.Items[i].SatisfactionDistance) / Game.Data.SlopeData.SliceLength);
            AddAgentOnSlopePart(index, m_visitors[i]);
        }
    }


    /// <summary>
    /// Creates the list for a slice index on first use.
    /// </summary>
    void AddAgentOnSlopePart(int a_index, Visitor a_visitor)
    {
        if (!m_agentsInParts.ContainsKey(a_index))
        {
            m_agentsInParts.Add(a_index, new List<Visitor>());
        }

        m_agentsInParts[a_index].Add(a_visitor);
    }


    #region registration

    /// <summary>
    /// Builds a fresh record from the handle's entry and target nodes projected onto the curve,
    /// starting the visitor at the entry time with zero distance. It then takes the same
    /// registration path used for loaded saves.
    /// </summary>
    public void RegisterAgent(IAgentSystemHandle handle)
    {
        Agent agent = handle.Agent;
        CurveSamplePoint entryPoint = m_slopeCurve.GetClosestPoint(handle.EntryNode.Position);
        CurveSamplePoint exitPoint = m_slopeCurve.GetClosestPoint(handle.TargetNode.Position);

        // Create visitor parameters
        SlopeAgentSystemAgentSaveState.V1 visitorState = new SlopeAgentSystemAgentSaveState.V1
        {
            Parameters = new SlopeAgentSystemAgentSaveState.V1.VisitorParameters
            {
                StartTime = entryPoint.Time,
                EndTime = exitPoint.Time
            },
            Values = new SlopeAgentSystemAgentSaveState.V1.VisitorValues
            {
                Speed = VisitorSpeed * RandomHelper.NextFloat(Core.Random, 0.8f, 1.1f),
                WavePhase = RandomHelper.NextFloat(Core.Random, 0, 1000),
                WavePeriod = WavePeriod * RandomHelper.NextFloat(Core.Random, 0.7f, 1.2f)
            },
            State = new SlopeAgentSystemAgentSaveState.V1.VisitorState
            {
                OldTime = entryPoint.Time,
                Time = entryPoint.Time,
                SatisfactionDistance = 0
            },
            Position = agent.SimulationPosition2D
        };

        RegisterAgent(handle, visitorState);
    }

    public void RegisterAgent(IAgentSystemHandle handle, SaveDataBlock saveState)
    {
        SlopeAgentSystemAgentSaveState.V1 visitorState = saveState.As<SlopeAgentSystemAgentSaveState.V1>();
        RegisterAgent(handle, visitorState);
    }


    /// <summary>
    /// All six per-visitor collections are appended together, so one index addresses the same
    /// visitor in each. Only Parameters and State go into buffers; the record's Values and Position
    /// are not kept.
    /// </summary>
    void RegisterAgent(IAgentSystemHandle handle, SlopeAgentSystemAgentSaveState.V1 visitorState)
    {
        AgentHandles.Add(handle);

        Agent agent = handle.Agent;
        Visitor visitor = agent.Visitor;

        m_visitors.Add(visitor);
        m_agents.Add(agent);

        // Append returns the new slot's index; the other two buffers grow in step, so the same
        // index is used for them.
        int index = m_visitorsParameters.Append();
        m_visitorsState.Append();
        m_visitorPositions.Append();

        m_visitorsParameters.Items[index] = new()
        {
            StartTime = visitorState.Parameters.StartTime,
            EndTime = visitorState.Parameters.EndTime
        };

        m_visitorsState.Items[index] = new()
        {
            Time = visitorState.State.Time,
            OldTime = visitorState.State.OldTime,
            SatisfactionDistance = visitorState.State.SatisfactionDistance
        };

        // The gameplay controller is told the slope has started before locomotion is reset to ski
        // toward EndTime.
        visitor.GameplayController.NotifyStartSlope(m_slope);

        visitor.Agent.LocomotionSystem.SkiForceReset(m_slope, visitorState.Parameters.EndTime);
    }


    public void UnregisterAgent(IAgentSystemHandle handle)
    {
        // The handle's position in AgentHandles is the shared index into every per-visitor
        // collection.
        int index = AgentHandles.IndexOf(handle);
        RemoveAgent(index);
    }


    /// <summary>
    /// Reports the full planned span, StartTime to EndTime, then swap-removes from every
    /// collection. The last visitor moves into this index, so an index held across this call may
    /// now name a different visitor.
    /// </summary>
    public void RemoveAgent(int index)
    {
        m_visitors[index].GameplayController.NotifySlopeSectionComplete(m_slope, m_visitorsParameters.Items[index].StartTime, m_visitorsParameters.Items[index].EndTime);

        AgentHandles.SwapRemove(index);
        m_visitors.SwapRemove(index);
        m_agents.SwapRemove(index);

        m_visitorsParameters.SwapRemove(index);
        m_visitorsState.SwapRemove(index);
        m_visitorPositions.SwapRemove(index);
    }


    /// <summary>
    /// Places each visitor at its end point, reports the span actually skied up to its current
    /// Time, and signals failure toward the target node. Entries stay in the collections here.
    /// </summary>
    public void CompleteAllAgents()
    {
        for (int i = 0; i < AgentHandles.Count; i++)
        {
            float time = m_visitorsParameters.Items[i].EndTime;
            m_agents[i].LocomotionSystem.Teleport(m_slopeCurve.GetAtTime(time));

            m_visitors[i].GameplayController.NotifySlopeSectionComplete(m_slope, m_visitorsParameters.Items[i].StartTime, m_visitorsState.Items[i].Time);

            AgentHandles[i].NotifyFailure(AgentHandles[i].TargetNode);
        }
    }

    #endregion

    #region Save & Load

    /// <summary>
    /// Fills the record from the buffers at the handle's index. Values is written as a default
    /// record, so speed and wave values are not carried into saves.
    /// </summary>
    public SaveDataBlock GetAgentSaveData(IAgentSystemHandle handle)
    {
        SlopeAgentSystemAgentSaveState.V1 visitorSaveData = new SlopeAgentSystemAgentSaveState.V1();

        int index = AgentHandles.IndexOf(handle);
        visitorSaveData.Position = m_visitorPositions.Items[index];

        visitorSaveData.Parameters = new()
        {
            StartTime = m_visitorsParameters.Items[index].StartTime,
            EndTime = m_visitorsParameters.Items[index].EndTime
        };

        visitorSaveData.State = new()
        {
            Time = m_visitorsState.Items[index].Time,
            OldTime = m_visitorsState.Items[index].OldTime,
            SatisfactionDistance = m_visitorsState.Items[index].SatisfactionDistance
        };

        visitorSaveData.Values = new();

        return visitorSaveData.AsDataBlock();
    }

    #endregion

    #region internal structs

    public struct VisitorParameters
    {
        public float StartTime;
        public float EndTime;
    }

    public struct VisitorState
    {
        public float Time;
        public float OldTime;
        public float SatisfactionDistance;
    }

    #endregion
}
