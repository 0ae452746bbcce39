/*
 * Manages one visitor profile's population: the live visitors, a satisfaction history of departed
 * visitors, how many more to spawn, which ski-center nodes can act as spawn points, and unlocking
 * up to three tiers. Update recomputes a weighted average satisfaction and raises the spawn count
 * to at least the shortfall below the minimum. It also advances the route planner by a fixed
 * number of iterations. When a planner pass finishes or finds runs, Update records whether the
 * starting node can spawn, then moves on to the next ski-center node in turn. When a visitor is
 * destroyed, it moves into the history and the spawn count is recomputed from satisfaction.
 * CompleteDay prunes old history, and Spawn is called from outside with a chosen node.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using static DemoVisitorProfileController;

public class DemoVisitorProfileController
{
    /// <summary>
    /// Final satisfaction of a departed visitor and the game time, in hours, when it left.
    /// </summary>
    public struct VisitorHistoryEntry
    {
        public float GameTime;
        public float Satisfaction;
    }

    public VisitorProfile Profile;
    public List<Visitor> Visitors;
    public float MaxSatisfaction;
    public int VisitorToSpawn;
    public HashSet<NavigationNode> SpawnNodes;
    public List<VisitorHistoryEntry> VisitorHistory;
    public int UnlockedTiers;

    private VisitorRoutePlanner3 m_routePlanner;
    private int m_spawnNodeToTest;
    private float m_avgSatisfaction;
    private static int oneVisitor;

    public DemoVisitorProfileController(VisitorProfile profile)
    {
        Profile = profile;
        Visitors = new List<Visitor>();
        VisitorHistory = new List<VisitorHistoryEntry>();
        SpawnNodes = new HashSet<NavigationNode>();
        UnlockedTiers = 0;

        MaxSatisfaction = 0;
        m_routePlanner = new VisitorRoutePlanner3();
    }

    public DemoVisitorProfileController(VisitorProfile profile, GameplaySaveState.V1.ProfilData saveData)
    {
        Profile = profile;

        // Rebuilds the live list by matching agents in the simulation against this profile, so the
        // simulation must already be loaded. SpawnNodes starts empty and fills again as the
        // planner runs.
        Visitors = Game.AgentSimulation.Agents.Select((a) => a.Visitor).Where((v) => v.Profile == profile).ToList();
        VisitorHistory = saveData.History.Select((data) =>
        {
            return new VisitorHistoryEntry()
            {
                GameTime = data.GameTime,
                Satisfaction = data.Satisfaction
            };
        }).ToList();

        UnlockedTiers = saveData.UnlockedTiers;
        MaxSatisfaction = saveData.MaxSatisfaction;
        VisitorToSpawn = saveData.VisitorToSpawn;
        SpawnNodes = new HashSet<NavigationNode>();
        m_routePlanner = new VisitorRoutePlanner3();
    }

    public void StartAfterLoad()
    {
        foreach (var v in Visitors)
        {
            // Without this subscription, restored visitors would never move into the history or
            // trigger replacements when destroyed.
            v.OnDestroy += Visitor_OnDestroy;
        }
    }

    public void Update()
    {
        m_avgSatisfaction = GetAverageSatisfaction();
        MaxSatisfaction = Mathf.Max(MaxSatisfaction, m_avgSatisfaction);

        int minVisitorSpawned = Game.DemoData.MinVisitorPerProfile;
        // Example: a minimum of 5 with 3 alive and 1 pending gives 2. A larger pending count is
        // kept, and the result never drops below 0.
        VisitorToSpawn = Mathf.Max(minVisitorSpawned - Visitors.Count, VisitorToSpawn, 0);

        // Number of planner iterations per update, which spreads the route search over many
        // updates.
        int rut = 100;
        m_routePlanner.IterateRuns(rut);

        // Acts once the current enumeration has either finished or already found at least one run.
        if (m_routePlanner.Complete || m_routePlanner.Runs.Count > 0)
        {
            if (m_routePlanner.Runs.Count > 0) //has route
            {
                SpawnNodes.Add(m_routePlanner.StartingNode); //can spawn
            }
            else if (SpawnNodes.Contains(m_routePlanner.StartingNode))
            {
                SpawnNodes.Remove(m_routePlanner.StartingNode); //cant spawn anymore
            }

            IEnumerable<NavigationNode> skiCenterNodes;
            Game.NavigationSystem.GetNodesByService<SkiCenterNodeService>(out skiCenterNodes);

            // With no ski-center node, the planner is not restarted.
            if (skiCenterNodes.Count() > 0)
            {
                // The post-increment walks the ski-center nodes in turn, taking the counter modulo
                // the current node count.
                NavigationNode node = skiCenterNodes.ElementAtOrDefault(m_spawnNodeToTest++ % skiCenterNodes.Count());
                if (node != null)
                {
                    m_routePlanner.BeginRunEnumeration(node);
                }
            }
        }

        CheckUnlockTier();
    }

    void CheckUnlockTier()
    {
        // Tiers 1 to 3 unlock in order, at most one per update.
        if (UnlockedTiers >= 3)
            return;

        int tierToCheck = UnlockedTiers + 1;
        var tier = Profile.GetUnlockedTier(tierToCheck);

        // Both the visitor count and the average satisfaction must reach the next tier's
        // thresholds. The visitor-count threshold is the same for every tier.
        if (Visitors.Count >= Game.DemoData.ProfileUnlockTiersVisitorsNeeded
            && m_avgSatisfaction >= Game.DemoData.GetUnlockedTierSatisfactionNeeded(tierToCheck))
        {
            Core.Debug["Gameplay"].Log.Write($"Unlocking tier {tierToCheck} for profile {Profile.NameLocalized} [{tier?.Unlockable?.GetType().Name}]");

            // The tier counter advances even when the tier or its unlockable is missing.
            UnlockedTiers++;

            if (tier != null && tier.Unlockable != null)
            {
                tier.Unlockable.OnUnlock();
            }
        }
    }

    public void Spawn(NavigationNode node)
    {
        var visitor = Game.AgentSimulation.CreateNewVisitor(Profile, node);
        // The start time drives the ramp-up weight in GetAverageSatisfaction.
        visitor.TimeStartedHours = Game.GameTimeHours.Time;
        visitor.OnDestroy += Visitor_OnDestroy;
        Visitors.Add(visitor);

        // Update later raises this again to at least 0, or to the shortfall below the minimum.
        VisitorToSpawn--;

        Game.AudioQueriesService.SetFirstVisitorMusic();
    }

    //Satisfaction des visteurs actuels en cours
    public float GetAverageSatisfaction()
    {
        // The base value is returned whenever no visitor is alive, even if history entries exist.
        if (Visitors.Count == 0)
            return Game.DemoData.VisitorBaseSatisfaction; //si tous les visiteurs sont morts

        float totalSatisfaction = 0;
        float totalWeight = 0;


        foreach (var h in VisitorHistory)
        {
            float ago = Game.GameTimeHours.Time - h.GameTime; //compare time with instanciation to get time ago
            float fractionOfDay = Game.GameTimeMapping.GetFractionOfDay(ago); //get fraction of day
            // History weight falls linearly from 1 for a visitor who just left to 0.1 at the
            // history duration, and stays at 0.1 beyond it. Example: with a 2-day duration, a
            // visitor who left one day ago weighs 0.55.
            float weight = Unit.MapClamped(0f, Game.DemoData.HistoryDurationForHappinessInDays, 1f, 0.1f, fractionOfDay);
            totalSatisfaction += weight * h.Satisfaction;
            totalWeight += weight;
        }

        foreach (var visitor in Visitors)
        {
            float timeSince = Game.GameTimeHours.Time - visitor.TimeStartedHours;                               //compare timenow - timestart                 
            // A live visitor's weight grows from 0 at arrival to 1 once the stay time, converted
            // to playable hours, has passed. Example: a 1-day stay with 10-hour days gives weight
            // 0.5 after 5 hours.
            float weight = Unit.MapFromClamped( 0f,                                                             //map linearly to 0-1 clamped
                                            Game.DemoData.VisitorStayTimeInDays
                                            * Game.GameTimeMapping.DayLengthInHours,
                                            timeSince);
            totalSatisfaction += weight * visitor.NeedController.GetSatisfaction();
            totalWeight += weight;
        }

        // All weights can be 0 when the history is empty and every live visitor has only just
        // arrived.
        if (totalWeight == 0)
            return 0;

        return totalSatisfaction / totalWeight;
    }


    //Supprimer d'History les visiteurs qui ont fini leur durée d'historique
    public void CompleteDay()
    {
        // The i-- after each swap-remove re-tests the entry moved into slot i. History order does
        // not affect the weighted average.
        for (int i = 0; i < VisitorHistory.Count; i++)
        {
            if (Game.GameTimeMapping.GetFractionOfDay(Game.GameTimeHours.Time - VisitorHistory[i].GameTime) > Game.DemoData.HistoryDurationForHappinessInDays) //jour des visiteurs - jour depuis
            {
                VisitorHistory.SwapRemove(i--);
                Core.Debug["Visitors"].Log.Write("Removed a visitor from profile history");
            }
        }
    }

    private void Visitor_OnDestroy(Visitor visitor)
    {
        // Records the visitor's final satisfaction, then recomputes spawning with the visitor
        // already removed from the live list.
        Visitors.Remove(visitor);

        //Ajoute un visitor dans "History"
        VisitorHistory.Add(new VisitorHistoryEntry()
        {
            GameTime = Game.GameTimeHours.Time,
            Satisfaction = visitor.NeedController.GetSatisfaction()
        });

        SpawnVisitor(visitor);
    }

    /// <summary>
    /// Live visitors are not saved here; the load constructor recovers them from the agent
    /// simulation.
    /// </summary>
    public GameplaySaveState.V1.ProfilData GetSaveData()
    {
        return new GameplaySaveState.V1.ProfilData()
        {
           History = VisitorHistory.Select(h => new GameplaySaveState.V1.ProfilHistoryData()
           {
               GameTime = h.GameTime,
               Satisfaction = h.Satisfaction
           }).ToArray(),
          MaxSatisfaction = MaxSatisfaction,
          UnlockedTiers = UnlockedTiers,
          VisitorToSpawn = VisitorToSpawn

        };
    }

    // Compute how many visitors to spawn
    void SpawnVisitor(Visitor a_visitor)
    {
        float min = Game.DemoData.SatisfactionForMinVisitorCount;
        float max = Game.DemoData.SatisfactionForMaxVisitorCount;

        int experiencingMinVisitors = Game.DemoData.MinVisitorPerProfile;
        int experiencingMaxVisitors = Game.DemoData.MaxVisitorsPerProfile;

        // Maps average satisfaction to 0..1 between the two thresholds, then shapes it with the
        // bias exponent. A bias above 0 pulls middle values down.
        float unboundedValue = Unit.MapFromClamped(min, max, GetAverageSatisfaction());
        float value = Mathf.Pow(unboundedValue, 1 + Game.DemoData.VisitorCountBias);
        // Target population between the minimum and maximum. Example: min 5, max 15 and value 0.5
        // give 10.
        float experiencingVisitors = Unit.Lerp(experiencingMinVisitors, experiencingMaxVisitors, value);

        float spawnRate = 1;

        int count = Visitors.Count;

        // Below target, the replacement rate rises with population between the two positive rates.
        // Above target, on average one visitor in PositiveReplacementRateMax is replaced. Exactly
        // at target, each departure is replaced one for one.
        if (count < experiencingVisitors)
        {
            spawnRate = Unit.MapClamped(experiencingMinVisitors, experiencingMaxVisitors,
                Game.DemoData.PositiveReplacementRateMin, Game.DemoData.PositiveReplacementRateMax, count);
        }
        else if (count > experiencingVisitors)
        {
            spawnRate = 1f / Game.DemoData.PositiveReplacementRateMax;
        }

        // The whole part is added outright and the fractional part as a chance. Example: a rate of
        // 1.3 adds 1, plus one more with 30% probability.
        float tmp = spawnRate;
        VisitorToSpawn += Mathf.FloorToInt(tmp);
        tmp %= 1;

        if (DORBEDEX.RandomHelper.NextFloat(Core.Random) < tmp)
            VisitorToSpawn++;

        // Caps pending spawns at the maximum population minus the current visitor count.
        VisitorToSpawn = Mathf.Min(VisitorToSpawn, experiencingMaxVisitors - count);
    }
}
