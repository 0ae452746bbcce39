/*
 * Decides where a visitor goes next by turning its state into a queue of navigation services. The
 * brain owns one VisitorDynamicPlan. It hooks RethinkPlan to the plan's before-next-service event,
 * so any step can be replaced by a more urgent plan, and hooks OnPlanSucces to the plan's success
 * event. MakePlan, throttled by a random delay, interrupts the current plan, resets the priority
 * and rethinks. RethinkPlan runs searches in tiers: get unstuck, leave, extreme needs, high needs,
 * low needs met in the current zone, then a weighted random ski run from PickRun.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DORBEDEX.Unity;
using DORBEDEX;

public class VisitorBrain : IAgentBrain
{
    /// <summary>
    /// Ordered from least to most urgent. Because each tier in RethinkPlan returns when the current
    /// priority is at least its own, a running plan can only be replaced by a search from a
    /// strictly higher tier.
    /// </summary>
    public enum Priority
	{
		None,
        Skiing,
        LowNeed,
        HightNeed,
        ExtremeNeed,
		Leaving,
        GetUnstuck
	}

    private Visitor                                         m_visitor;
    private VisitorPathfinder                               m_pathFinder;

    /// <summary>
    /// Seconds left before MakePlan will build another plan. It starts at zero, so the first call
    /// goes ahead, and Update counts it down.
    /// </summary>
    private float                                           m_delayBeforeNextPlan;
    private VisitorDynamicPlan                              m_visitorPlan;
    private Priority                                        m_currentPlanPriority;

    /// <summary>
    /// Set when no leave path or usable run is found; while it is set, RethinkPlan only searches
    /// for the way back to a ski center. Update clears it as soon as the plan has queued services.
    /// </summary>
    private bool                                            m_isStuck;

    private EnumerateRunMode                                m_pickRunPathfindingMode;
    private Dictionary<EVisitorNeed, FindNeedServiceMode>   m_findServicePathfindingModes;
    private LeaveResortMode                                 m_findServiceToLeaveResortPathfindingModes;
    private ComeBackToSnowfrontMode                         m_findSbbBackPathfindingModes;
    /// <summary>
    /// Order in which needs are tried within each need tier; the first need whose search completes
    /// wins.
    /// </summary>
    private EVisitorNeed[]                                  NeedsOrder = new EVisitorNeed[] {EVisitorNeed.Food, EVisitorNeed.Energy, EVisitorNeed.Heat};
	/// <summary>
	/// Percent weights indexed by how far a run's average difficulty is from the visitor's skill,
	/// in steps of two levels; the closest match gets 80.
	/// </summary>
	private float[]                                         m_weightByPriority = new float[] { 80,10, 5, 3, 1};

    public VisitorBrain(Visitor visitor)
    {
        m_visitor       = visitor;
        m_pathFinder    = new VisitorPathfinder();

        m_visitorPlan   = new VisitorDynamicPlan();
        // Rethinking before each dequeued service lets a more urgent plan replace the queue before
        // the visitor takes its next step.
        m_visitorPlan.OnBeforeNextService += RethinkPlan;
        m_visitorPlan.OnPlanSucces += OnPlanSucces;

        // All modes use the visitor's profile skill and are built once. The need modes are keyed
        // by NeedsOrder so RethinkPlan can look them up by need.
        m_pickRunPathfindingMode = new EnumerateRunMode(m_visitor.Profile.Skill);
        
        m_findServicePathfindingModes = new Dictionary<EVisitorNeed, FindNeedServiceMode>();
		foreach(EVisitorNeed need in NeedsOrder)
		{
			m_findServicePathfindingModes[need] = new FindNeedServiceMode(m_visitor.Profile.Skill, need);
		}

		m_findServiceToLeaveResortPathfindingModes = new LeaveResortMode(m_visitor.Profile.Skill);

        m_findSbbBackPathfindingModes = new ComeBackToSnowfrontMode(m_visitor.Profile.Skill);
    }

    private List<Vector3> points = new List<Vector3>();

    public void Update(float deltaTime)
    {
        m_delayBeforeNextPlan -= deltaTime;

        // A plan with services still queued means the visitor is moving, so the stuck state no
        // longer applies.
        if(!m_visitorPlan.Complete && m_visitorPlan.Services.Count() > 0)
        {
            m_isStuck = false;
        }

        // Only the selected visitor draws its plan.
        if(Interface.SelectionService.Selection?.Owner == m_visitor.Agent.GameElement)
        {
            DebugDrawPlan(ColorPalette.Coral);
        }
    }

    /// <summary>
    /// Runs after each successful service. A visitor that wants to leave and now stands on a node
    /// with a ski center service is marked finished.
    /// </summary>
    private void OnPlanSucces()
    {
        if(m_visitor.WantToLeave)
        {
            NavigationNode node = m_visitor.Agent.CurrentNode;
            if(node?.FindServices<SkiCenterNodeService>().FirstOrDefault() != null)
            {
                m_visitor.Finished = true;
            }
        }
    }

    private void RethinkPlan()
    {
        var node = m_visitor.Agent.CurrentNode;
        // Nothing outranks the unstuck plan, so it is kept until MakePlan resets the priority.
        if(m_currentPlanPriority >= Priority.GetUnstuck)
            return;

        // NOTE: We have nothing to do :/, just get back to a friendly land area (ex: snowfront)
        if(m_isStuck)
        {
            // Each search is capped at 5000 iterations, and the first run found becomes the plan.
            // If the search does not complete, no plan is set and the stuck branch runs again on
            // the next call.
            m_pathFinder.BeginSearch(node, m_findSbbBackPathfindingModes);
            m_pathFinder.Iterate(5000);

            if(m_pathFinder.Complete)
            {
                m_currentPlanPriority = Priority.GetUnstuck;
                m_visitorPlan.SetPlan(m_pathFinder.Runs.FirstOrDefault().Services);
            }

            return;
        }

        // NOTE: Once we reach maximum satisfaction we should try to get back to the snowfront :/
        if(m_currentPlanPriority >= Priority.Leaving)
            return;

        if(m_visitor.WantToLeave)
        {
            m_pathFinder.BeginSearch(node, m_findServiceToLeaveResortPathfindingModes);
            m_pathFinder.Iterate(5000);

            if(m_pathFinder.Complete)
            {
                m_currentPlanPriority = Priority.Leaving;
                m_visitorPlan.SetPlan(m_pathFinder.Runs.FirstOrDefault().Services);
            }
            else
            {
                // No ski center is reachable from here, so the next rethink takes the unstuck
                // branch.
                m_isStuck = true;
            }

            return;
        }

        if(m_currentPlanPriority >= Priority.ExtremeNeed)
            return;

        // NOTE: Try to solve our everything you can extreme need first
        foreach(EVisitorNeed need in NeedsOrder)
        {
            if(m_visitor.NeedController.HasNeed(need))
            {
                VisitorSatisfactionGauge gauge = m_visitor.NeedController[need];
                // Gauges below the extreme threshold are searched first. A need whose search does
                // not complete is skipped, and the next need in NeedsOrder is tried.
                if(gauge.Value < Game.Data.VisitorsData.NeedsValueAskedPrioExtrem)
                {
                    // NOTE: Extreme need mode => Go and find everything we can
                    m_pathFinder.BeginSearch(node, m_findServicePathfindingModes[need]);
                    m_pathFinder.Iterate(5000);
                    if(m_pathFinder.Complete)
                    {
                        m_currentPlanPriority = Priority.ExtremeNeed;
                        m_visitorPlan.SetPlan(m_pathFinder.Runs.FirstOrDefault().Services);
                        return;
					}
				}
            }
        }

        if(m_currentPlanPriority >= Priority.HightNeed)
            return;

        // NOTE: Try to solve need that are needed a lot
        foreach(EVisitorNeed need in NeedsOrder)
        {
            if(m_visitor.NeedController.HasNeed(need))
            {
                VisitorSatisfactionGauge gauge = m_visitor.NeedController[need];
                // Same as the extreme tier, but against the medium threshold.
                if(gauge.Value < Game.Data.VisitorsData.NeedsValueAskedPrioMedium)
                {
                    m_pathFinder.BeginSearch(node, m_findServicePathfindingModes[need]);
                    m_pathFinder.Iterate(5000);

                    if(m_pathFinder.Complete)
                    {
                        m_currentPlanPriority = Priority.HightNeed;
                        m_visitorPlan.SetPlan(m_pathFinder.Runs.FirstOrDefault().Services);
                        return;
                    }
				}
            }
        }

        if(m_currentPlanPriority >= Priority.LowNeed)
            return;

        // NOTE: Try to solve a need that is in the zone we're on
        foreach(EVisitorNeed need in NeedsOrder)
        {
            if(m_visitor.NeedController.HasNeed(need))
            {
                VisitorSatisfactionGauge gauge = m_visitor.NeedController[need];
                if(gauge.Value < Game.Data.VisitorsData.NeedsValueAskedPrioLow)
                {
                    // NOTE: Try to a find a need in the zone
                    if(node.Zone != null && FindNeedServiceInZone(node.Zone, need) != null)
                    {
                        // The skill limit is raised by two levels, so slopes slightly harder than
                        // the visitor's own do not block a nearby service; a fresh mode is built
                        // each time.
                        SkiingLevel seekingNeedSkiingLevel = new SkiingLevel(m_visitor.Profile.Skill.Value + 2);
                        FindNeedServiceMode pathfindingMode = new FindNeedServiceMode(seekingNeedSkiingLevel, need);
                        
                        m_pathFinder.BeginSearch(node, pathfindingMode);
                        m_pathFinder.Iterate(5000);

                        if(m_pathFinder.Complete)
                        {
                            m_currentPlanPriority = Priority.LowNeed;
                            m_visitorPlan.SetPlan(m_pathFinder.Runs.FirstOrDefault().Services);
                            return;
						}
					}
				}
            }
        }

        if(m_currentPlanPriority >= Priority.Skiing)
            return;

        // NOTE: All the needs are statisfied for now
        // NOTE: We pick a new ski run

        PathfindingRun run = PickRun(node);
        if(run != null)
        {
            m_currentPlanPriority = Priority.Skiing;
            m_visitorPlan.SetPlan(run.Services);
        }
        else
        {
            // NOTE: Return to foot zone right away if we're stuck
            bool isAtSbb = false;
            if(node.Zone != null)
            {
                foreach(NavigationNode navigationNode in node.Zone.Nodes)
                {
                    foreach(IVisitorNodeService service in navigationNode.Services)
                    {
                        if(service is SkiCenterNodeService)
                            isAtSbb = true;
                    }
                }
            }

            if(!isAtSbb)
                m_isStuck = true;
        }
    }

	/// <summary>
	/// Returns the first node of the zone that offers a service for the need, or null.
	/// </summary>
	private NavigationNode FindNeedServiceInZone(NavigationZone zone, EVisitorNeed need)
	{
		NavigationNode result = null;
		foreach(var zoneNode in zone.Nodes)
		{
			if(result != null)
                break;

            foreach(var service in zoneNode.Services)
            {
				if(service is VisitorNeedService && (service as VisitorNeedService).Need == need)
				{
					result = zoneNode;
                    break;
				}
            }
		}

		return result;
	}

    /// <summary>
    /// Returns null while the delay is running. Otherwise it returns the same plan object every
    /// time, which may be empty and complete when no tier found a path.
    /// </summary>
    public IAgentBrainPlan MakePlan(NavigationNode startingNode)
    {
        if(m_delayBeforeNextPlan > 0)
            return null;

        // A random pause of 0.8 to 1.5 between plans.
        m_delayBeforeNextPlan = DORBEDEX.RandomHelper.NextFloat(Core.Random, 0.8f, 1.5f);

        // NOTE: We interrup the current plan otherwise we'll continue the past plan while trying to solve the next plan
        m_visitorPlan.Interrupt();

        // Resetting to None lets every tier of RethinkPlan run, from getting unstuck down to
        // skiing.
        m_currentPlanPriority = Priority.None;


        RethinkPlan();
        return m_visitorPlan;
    }

    /// <summary>
    /// Explores the runs reachable within the visitor's skill and picks one at random, weighted by
    /// how much it would help the challenge, exploration and endurance needs. Returns null when no
    /// run gets a positive weight.
    /// </summary>
    public PathfindingRun PickRun(NavigationNode startingNode)
    {
        m_pathFinder.BeginSearch(startingNode, m_pickRunPathfindingMode);
        m_pathFinder.Iterate(5000);

        float[] weightArray = new float[m_pathFinder.Runs.Count];
        float totalWeight = 0;
        for(int i = 0; i < m_pathFinder.Runs.Count; ++i)
        {
            // Empty runs keep a weight of 0, so the selection loop can never return them.
            if(m_pathFinder.Runs[i].Services.Count == 0)
                continue;

            PathfindingRun run = m_pathFinder.Runs[i];

			float runLength = GetRunLength(run);
			IVisitorNodeService serviceLift = run.Services.FirstOrDefault(s => s is LiftVisitorNodeService);
			NavigationNode from = run.Services.First().EntryNode;
            NavigationNode to = run.Services.Last().ExitNode;

			// Only runs that use a lift, or that end in a different zone from where they start,
			// are weighted. A run that uses a lift is dropped when that lift is not enabled.
			if(serviceLift != null || ! NavigationZone.AreNodeOnTheSameZone(from, to))
			{
			    //NOTE: This skybus/lift is inactive
			    //NOTE: direct connection between node of a same zone (ex: green slide at end of a blue slope)

			    if(serviceLift == null || serviceLift.Enabled())
			    {
			        // Example: an average difficulty of 3.5 for skill 1 gives 2.5 / 2 = 1.25,
			        // floored to 1, for a weight of 10 / 100 = 0.1. A run with no slopes averages
			        // -10, which lands on index 4.
			        int priority = Mathf.Clamp(Mathf.FloorToInt(Mathf.Abs(GetAvgSkiingLevel(run, m_visitor.Profile) - m_visitor.Profile.Skill.Value) / 2), 0, 4);
			        float priorityWeight = m_weightByPriority[priority] / 100;

                    float newSlopeFranction = GetNewSlopeFranction(run);
                    // Endurance gain for this run's total slope length, as a fraction of the
                    // maximum gain.
                    float runEnduranceFactor = Game.Data.VisitorsData.GetEnduranceGainData(runLength) / Game.Data.VisitorsData.GetEnduranceMaxGain();

			        float finalWeight = 0;

                    //NOTE: Challenge => Mainly influenced by the skiing level
			        if(m_visitor.NeedController.HasNeed(EVisitorNeed.Challenge))
			        {
                        // Each need adds its factor times (101 minus the gauge), so a lower gauge
                        // pulls harder. For example, a gauge of 41 with a priority weight of 0.8
                        // adds 0.8 * 60 = 48.
                        finalWeight += priorityWeight * (101 - m_visitor.NeedController.GetNeed(EVisitorNeed.Challenge).Value);
			        }

                    //NOTE: Exploration => Mainly influenced by the % of new slopes in the run
			        if(m_visitor.NeedController.HasNeed(EVisitorNeed.Exploration))
			        {
                        finalWeight += newSlopeFranction * (101 - m_visitor.NeedController.GetNeed(EVisitorNeed.Exploration).Value);
                    }

                    //NOTE: Endurance => Mainly influenced by endurance gain data of the run
                    if(m_visitor.NeedController.HasNeed(EVisitorNeed.Endurance))
                    {
                        finalWeight += runEnduranceFactor * (101 - m_visitor.NeedController.GetNeed(EVisitorNeed.Endurance).Value);
                    }

			        totalWeight += finalWeight;
			        weightArray[i] = finalWeight;
			    }
			}
        }

        if(totalWeight > 0f)
        {
            // Roulette selection. With weights 0.5, 2 and 1.5 (total 4) and a draw of 2.2, the
            // remainder goes to 1.7, then to -0.3, so the second run is returned. Keeping the draw
            // below the total makes the remainder go negative by the last weighted run.
            float weight = DORBEDEX.RandomHelper.NextFloat(Core.Random, 0f, totalWeight - 0.0001f);

            for(int i = 0; i < m_pathFinder.Runs.Count; ++i)
            {
                weight -= weightArray[i];
                if(weight < 0f)
                {
                    return m_pathFinder.Runs[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Draws each queued service as small red and larger colored spheres at its projected entry and
    /// exit, joined by an arc.
    /// </summary>
    public void DebugDrawPlan(Color color)
    {
        MeshBuilder mesh = Core.Debug["Simulation/Pathfinding"].Renderer;
        mesh.Parameters.LineColor = color;
        foreach(var service in m_visitorPlan.Services)
        {
            mesh.Parameters.LineColor = Color.red;
            mesh.WireSphere(World.Terrain.Project(service.EntryNode.Position), 2f);
            mesh.WireSphere(World.Terrain.Project(service.ExitNode.Position), 2f);
            mesh.Parameters.LineColor = color;
            mesh.WireSphere(World.Terrain.Project(service.EntryNode.Position), 4f);
            mesh.WireSphere(World.Terrain.Project(service.ExitNode.Position), 4f);
			DrawArc(mesh, World.Terrain.Project(service.EntryNode.Position), World.Terrain.Project(service.ExitNode.Position));
        }
    }

    /// <summary>
    /// Computes the same clamped priority index that PickRun uses.
    /// </summary>
    private static int DebugGetRunPriority(PathfindingRun run, VisitorProfile profile)
    {
        return Mathf.Clamp(Mathf.FloorToInt(Mathf.Abs(GetAvgSkiingLevel(run, profile) - profile.Skill.Value) / 2), 0, 4);
    }

	/// <summary>
	/// Builds a parabola between the two points. x = t - t² peaks at 0.25 halfway along, so the arc
	/// rises 0.075 times the horizontal distance; 80 units apart gives 15 points and a peak 6 units
	/// up. At least 5 points are used, so the divisor is never zero, and the points list is reused
	/// across calls.
	/// </summary>
	public void DrawArc(MeshBuilder mesh, Vector3 from, Vector3 to)
	{
		points.Clear();
		float distance = Vector2.Distance(from.ToHorizontal(), to.ToHorizontal());
		int spacing = 8;
		float arcHeightFactor = distance * 0.3f;
		int pointsCount = (int)(distance / spacing) + 5;

		for(int i = 0; i < pointsCount; ++i)
		{
			float time = (i * 1 ) / (float)(pointsCount - 1);
			float x = time - time * time;
			points.Add(Vector3.Lerp(from, to, time) + Vector3.up * x * arcHeightFactor);
		}
		for(int i = 1; i < points.Count; ++i)
		{
			mesh.Line(points[i-1], points[i]);
		}
	}

    /// <summary>
    /// Length-weighted mean of slope difficulty, taken from selected ratings. Difficulty 1 over
    /// length 100 and difficulty 3 over length 300 give (100 + 900) / 400 = 2.5. Returns -10 when
    /// the run has no slope.
    /// </summary>
    public static float GetAvgSkiingLevel(PathfindingRun run, VisitorProfile profile)
    {
        float weightedSkiLevel = 0;
        float distance = 0;
        foreach(var service in run.Services)
        {
            SlopeVisitorNodeService slopeService = service as SlopeVisitorNodeService;
            if(slopeService != null)
            {
                SkiingLevel difficulty = SlopeRatingHelper.DifficultyFromRating(slopeService.Slope.GameplayData.SelectedRating);
                weightedSkiLevel += difficulty.Value * slopeService.Slope.GameplayData.Length; 
                distance += slopeService.Slope.GameplayData.Length;
            }
        }

        if(distance == 0)
            return -10;

        return weightedSkiLevel / distance;
    }

    /// <summary>
    /// Total length of the run's slopes; lifts and other services add nothing.
    /// </summary>
    public float GetRunLength(PathfindingRun run)
    {
        float distance = 0;

        foreach(var service in run.Services)
        {
            SlopeVisitorNodeService slopeService = service as SlopeVisitorNodeService;
            if(slopeService != null)
            {
                distance += slopeService.Slope.GameplayData.Length;
            }
        }

        return distance;
    }

    /// <summary>
    /// Share of slope length the visitor has never taken, according to its history. A new slope of
    /// 150 plus a known slope of 50 gives 0.75; the result is 0 when there are no slopes.
    /// </summary>
    public float GetNewSlopeFranction(PathfindingRun run)
    {
        float distance = 0;
        float newSlopeDistance = 0;
        foreach(IVisitorNodeService service in run.Services)
        {
            SlopeVisitorNodeService slopeService = service as SlopeVisitorNodeService;
            if(slopeService != null)
            {
                distance += slopeService.Slope.GameplayData.Length;

                int timesTaken = m_visitor.History.GetTimeTaken(slopeService.Slope);
                if(timesTaken == 0)
                {
                    newSlopeDistance += slopeService.Slope.GameplayData.Length;
                }  
            }
        }

        if(distance == 0)
            return 0;

        return newSlopeDistance / distance;
    }

    /// <summary>
    /// Only the stuck flag and the plan priority are saved; the queued services are not part of the
    /// data.
    /// </summary>
    public SaveDataBlock GetSaveData()
    {
        BehaviourData.V1 data = new BehaviourData.V1();
        data.IsStuck = m_isStuck;
        data.CurrentPlanPriority = m_currentPlanPriority;
		return SaveUtility.AsDataBlock(data);
    }

    public void LoadSaveData(SaveDataBlock a_data)
    {
        BehaviourData.V1 data = a_data.As<BehaviourData.V1>();
        m_isStuck = data.IsStuck;
        m_currentPlanPriority = data.CurrentPlanPriority;
    }
}
