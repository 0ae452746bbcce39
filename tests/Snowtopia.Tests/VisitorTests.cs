/*
 * Integration tests that boot the game through GameHost, build a small resort either from save
 * parameters (BuildResort) or with the UI tools (BuildMountain), spawn beginner visitors at the
 * ski centre node and advance game time until a condition holds. RunUntil is the shared clock: it
 * checks a condition, then runs one game second, so each limit is counted in whole seconds. Every
 * test takes m_game into a using so the host is disposed at its end, and starts a new game from
 * the menu before building anything. Assertions read visitors' history entries, locomotion states,
 * needs, health and the screen dump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace Snowtopia.Tests
{
    using Slope = global::Slope;

    // Visitors on a small resort built the way a save rebuilds one (BuildingService.CreateBuilding, LoadParameters,
    // then built at once): a restaurant south of the ski centre, a slope down to it and a slope back.
    public class VisitorTests
    {
        const string RestaurantId = "6b47cc6a-4a34-5867-94d3-e8cae0e53d88";
        const string SlopeId = "1155cfa2-bcbf-5e70-945b-f5850c6628d6";

        /// <summary>
        /// xUnit builds a new instance per fact, so each test gets its own host, disposed by that
        /// test's using.
        /// </summary>
        readonly GameHost m_game = new GameHost();
        Slope m_down, m_back;
        BuildingController m_restaurant;

        /// <summary>
        /// Creates the building from the descriptor with this id, applies the parameters as a save
        /// load does, then finishes construction at once so it works without waiting for builders.
        /// </summary>
        static BuildingController Build(string id, ISaveDataBlockVersion parameters)
        {
            BuildingController building = Game.BuildingService.CreateBuilding(Game.BuildingService.GetDescriptorById(id));
            building.LoadParameters(new SaveDataBlock(parameters));
            building.ValidateAndSkipConstruction();
            return building;
        }

        /// <summary>
        /// Samples a straight centre line with points at most 5 units apart: count is ceil(length /
        /// 5) + 1 evenly spaced t values. For the down slope, length = sqrt(12² + 90²) ≈ 90.8, so
        /// ceil(18.16) + 1 = 20 points with a t step of 1/19. Every point is 8 units wide on each
        /// side.
        /// </summary>
        static Slope BuildSlope(Vector2 from, Vector2 to)
        {
            float length = Vector2.Distance(from, to);
            var points = new List<CurveSamplePoint>();
            for (int i = 0, count = Mathf.CeilToInt(length / 5f) + 1; i < count; i++)
            {
                float t = i / (float)(count - 1);
                points.Add(new CurveSamplePoint { Time = t, Distance = t * length, Position = Vector2.Lerp(from, to, t), Direction = (to - from).normalized });
            }
            var parameters = new SlopeSaveParameters.V1
            {
                Start = from,
                End = to,
                CenterCurvePoints = points,
                LeftWidth = points.Select(p => 8f).ToList(),
                RightWidth = points.Select(p => 8f).ToList(),
            };
            // The built slope's script holds the Slope object the tests work with.
            return ((SlopeScript)Build(SlopeId, parameters).Script).Slope;
        }

        void BuildResort()
        {
            // The restaurant stands at z = -440, near the lower ends of both slopes.
            m_restaurant = Build(RestaurantId, new SimpleBuildingParametersSaveData.V1 { Position = new Vector3(0, 6, -440) });
            // Staffed as its panel's workforce toggle does it
            m_restaurant.GameElement.GetAspectOfType<WorkSlotOwner>().Slots[0].SetWorker(Game.WorkerPool.GetFreeWorker());
            // The down slope runs from near the ski centre to near the restaurant; the back slope
            // mirrors it across x = 0 and returns toward the centre.
            m_down = BuildSlope(new Vector2(-15, -360), new Vector2(-3, -450));
            m_back = BuildSlope(new Vector2(3, -450), new Vector2(15, -360));
            // Skiers fall at random and a hard fall waits for a ski patrol: no falls but where a test asks for them
            foreach (VisitorProfile profile in Game.Data.VisitorsData.VisitorProfiles)
            {
                profile.BaseFallingProbability = 0;
            }
        }

        void NewGame()
        {
            // Ten frames for the main menu, Play, then three seconds so the new game is running.
            m_game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
        }

        /// <summary>
        /// The first profile controller; the first test asserts that the visitor it spawns has the
        /// beginner profile.
        /// </summary>
        static DemoVisitorProfileController Beginners => Game.DemoGameplayControler.ProfilControllers[0];

        /// <summary>
        /// The ski centre node is the first node offering a SkiCenterNodeService.
        /// </summary>
        static NavigationNode SkiCentreNode => Game.NavigationSystem.Nodes.First(n => n.FindServices<SkiCenterNodeService>().Any());

        Visitor Spawn()
        {
            // The newly spawned visitor is taken as the last one in the controller's list.
            Beginners.Spawn(SkiCentreNode);
            return Beginners.Visitors.Last();
        }

        // Runs frames until the condition holds, at most `seconds` of game time
        bool RunUntil(Func<bool> condition, float seconds)
        {
            // The condition is checked before each step and once after the last, so with seconds =
            // 60 it is checked 61 times over 60 game seconds; a condition already true costs no
            // time.
            for (float t = 0; t < seconds; t += 1f)
            {
                if (condition())
                    return true;
                m_game.Run("seconds 1");
            }
            return condition();
        }

        // A chair lift up the mountain and a slope down, drawn with the tools, built and staffed
        void BuildMountain()
        {
            // Picks the second lift type in the Lifts panel, places it between two clicked world
            // points, then opens the slope tool.
            m_game.Run("press UI/HUD/Toolbar/Lifts", "press UI/Panels/LiftsPanel/Lines/Line widget/LiftBuildingToolbarItem(Clone)[1]",
                "mouse-world 10 -343", "click", "mouse-world 10 -40", "click", "frames 2", "press UI/HUD/Toolbar/Slopes",
                "press UI/Panels/SlopesPanel/Lines/Line widget/BuildingToolbarSlopeItem(Clone)");
            // Three clicked points draw the slope from the top down to near the centre; one more
            // click follows two frames later.
            foreach (string point in new[] { "3 -32", "-20 -150", "-15 -344" })
            {
                m_game.Run("mouse-world " + point, "click");
            }
            m_game.Run("frames 2", "click", "frames 2");
            // Advancing every construction site by 1000 finishes the lift and slope without
            // builders; the null check skips buildings without a site.
            foreach (BuildingController building in Game.BuildingService.Buildings)
            {
                building.GameElement.GetAspectOfType<ConstructionSiteAspect>()?.Advance(1000f);
            }
            m_game.Run("frames 2");
            // The lift is staffed with a free worker, as the restaurant is in BuildResort.
            Lift.BuildingController.GameElement.GetAspectOfType<WorkSlotOwner>().Slots[0].SetWorker(Game.WorkerPool.GetFreeWorker());
        }

        static Lift Lift => Game.ResortService.Lifts.Single();

        [Fact]
        public void VisitorsArriveByProfileOnceTheSkiCentreLeadsToARun()
        {
            using GameHost game = m_game;
            NewGame();
            m_game.Run("seconds 45");
            // With nothing built, 45 seconds bring no visitor and the beginners have no spawn
            // node.
            Assert.Empty(Game.ResortService.Visitors);
            Assert.Empty(Beginners.SpawnNodes);

            BuildResort();
            // Once the resort exists, the ski centre becomes a spawn node and a visitor arrives
            // within a minute.
            Assert.True(RunUntil(() => Game.ResortService.Visitors.Count > 0, 60));

            Visitor visitor = Game.ResortService.Visitors[0];
            Assert.Equal("PROFILE_BEGINNER", visitor.Profile.Key);
            Assert.Contains(SkiCentreNode, Beginners.SpawnNodes);
            Assert.Same(visitor, Beginners.Visitors.Single());
            // The visitor's agent is the only agent in the simulation.
            Assert.Same(visitor.Agent, Game.AgentSimulation.Agents.Single());
            Assert.NotNull(visitor.Agent.AnimationSystem);
            // The host's output must hold no logged exception text.
            Assert.DoesNotContain("Exception", m_game.Output.ToString());
        }

        [Fact]
        public void AVisitorWalksItsZoneAndSkisTheSlopesAround()
        {
            using GameHost game = m_game;
            NewGame();
            BuildResort();
            Visitor visitor = Spawn();
            var states = new HashSet<AgentLocomotionState>();
            NavigationZone restaurantZone = m_restaurant.GetNodeByName("Entry").Zone;
            bool visitedRestaurantZone = false;

            // RunUntil calls the predicate every game second, so it also records each locomotion
            // state seen and whether the visitor stood in the restaurant's zone; it ends once the
            // back slope has been taken and the visitor is back in the ski centre zone.
            Assert.True(RunUntil(() =>
            {
                states.Add(visitor.Agent.LocomotionSystem.LocomotionState);
                visitedRestaurantZone |= visitor.Agent.CurrentNode.Zone == restaurantZone;
                return visitor.History.GetTimeTaken(m_back) > 0 && visitor.Agent.CurrentNode.Zone == SkiCentreNode.Zone;
            }, 120));

            Assert.True(visitedRestaurantZone);
            Assert.Contains(AgentLocomotionState.Walking, states);
            Assert.Contains(AgentLocomotionState.Skiing, states);
            // The down slope was taken exactly once, and the distance covered in the run is longer
            // than that slope alone.
            Assert.Equal(1, visitor.History.GetTimeTaken(m_down));
            Assert.True(visitor.GameplayController.m_currentDistanceInRun > m_down.GameplayData.Length);
            // Energy has dropped below the start value.
            Assert.True(visitor.NeedController[EVisitorNeed.Energy].Value < Game.Data.VisitorsData.NeedsDefautlStartValue);
        }

        [Fact]
        public void AVisitorQueuesForTheLiftRidesItUpAndSkisDown()
        {
            using GameHost game = m_game;
            NewGame();
            BuildMountain();
            Visitor visitor = Spawn();
            var states = new HashSet<AgentLocomotionState>();

            // Ends at the first slope entry in the history, after the lift ride.
            Assert.True(RunUntil(() =>
            {
                states.Add(visitor.Agent.LocomotionSystem.LocomotionState);
                return visitor.History.Entries.OfType<VisitorHistoryEntrySlope>().Any();
            }, 90));

            Assert.Contains(AgentLocomotionState.Attached, states);
            VisitorHistoryEntryLiftQueue queue = visitor.History.Entries.OfType<VisitorHistoryEntryLiftQueue>().Single();
            VisitorHistoryEntryLift ride = visitor.History.Entries.OfType<VisitorHistoryEntryLift>().Single();
            Assert.Same(Lift, queue.Lift);
            Assert.Same(Lift, ride.Lift);
            // Both the queue entry and the ride entry are closed, and a height above 30 places the
            // visitor up the mountain on a slope node.
            Assert.False(queue.IsOpen || ride.IsOpen);
            Assert.True(visitor.Agent.SimulationPosition3D.y > 30f);
            Assert.Contains(visitor.Agent.CurrentNode.Services, s => s is SlopeVisitorNodeService);
        }

        // Up the mountain, far from the camera, a skier is drawn instanced with its LOD mesh; near it, it is an object
        // whose animation graph blends its skiing clips by its speed
        [Fact]
        public void AFarSkierIsDrawnInstancedANearOneBlendsItsSkiingClips()
        {
            using GameHost game = m_game;
            NewGame();
            BuildMountain();
            Visitor visitor = Spawn();
            // Reads the agent's LOD state from the simulation's data arrays at its entity id.
            AgentLodState Lod() => visitor.Agent.DataHandle.Data.LodState[visitor.Agent.DataHandle.EntityId];

            // In the Virtual state the screen dump shows one instanced draw of a skier LOD mesh.
            Assert.True(RunUntil(() => Lod() == AgentLodState.Virtual, 120));
            Assert.Matches("meshes drawn: .*SkierLod[12] x1 \\(1 instances\\)", m_game.Host.Screen());

            // In the Full state while skiing, the skiing blend group holds a slow and a fast clip
            // whose mixer weights add up to 1 within 3 decimals.
            Assert.True(RunUntil(() => Lod() == AgentLodState.Full && visitor.Agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Skiing, 120));
            VisitorAnimationGraph.BlendGroupPlayable skiing = visitor.Component.AnimationController.AnimationGraph.Skiing;
            Assert.Equal(new[] { "SkiingSlow", "SkiingFast" }, skiing.AnimationClips.Select(a => a.animation.name));
            Assert.Equal(1f, skiing.Mixer.GetInputWeight(0) + skiing.Mixer.GetInputWeight(1), 3);
        }

        [Fact]
        public void AVisitorPlansRunsWithinItsSkiLevelAndGoesForAServiceWhenInNeed()
        {
            using GameHost game = m_game;
            NewGame();
            BuildResort();
            // A third slope between the other two, rated Medium, which a beginner's runs must
            // never use.
            Slope hard = BuildSlope(new Vector2(0, -362), new Vector2(0, -452));
            hard.SetSelectedRating(SlopeRating.Medium);
            Visitor visitor = Spawn();
            var brain = (VisitorBrain)visitor.Brain;

            // Repeated ten times so that one lucky pick cannot pass the check alone.
            for (int i = 0; i < 10; i++)
            {
                PathfindingRun run = brain.PickRun(SkiCentreNode);
                Assert.Contains(run.Services, s => s is SlopeVisitorNodeService slope && slope.Slope == m_down);
                Assert.DoesNotContain(run.Services, s => s is SlopeVisitorNodeService slope && slope.Slope == hard);
            }

            // Cutting food by 60 makes the plan end with a food service at the restaurant's entry
            // node.
            visitor.NeedController.ModifyNeed(EVisitorNeed.Food, -60);
            var plan = (VisitorDynamicPlan)brain.MakePlan(SkiCentreNode);
            var service = (VisitorNeedService)plan.Services.Last();
            Assert.Equal(EVisitorNeed.Food, service.Need);
            Assert.Same(m_restaurant.GetNodeByName("Entry"), service.EntryNode);
        }

        [Fact]
        public void AHungryVisitorEatsAtTheRestaurant()
        {
            using GameHost game = m_game;
            NewGame();
            BuildResort();
            Visitor visitor = Spawn();

            // The data's brackets: no food lost for 3 game hours without eating, then 5 an hour
            Assert.True(RunUntil(() => visitor.NeedController[EVisitorNeed.Food].Value < Game.Data.VisitorsData.NeedsDefautlStartValue, 400));
            Assert.True(Game.GameTimeHours.Time >= 3f);
            float food = visitor.NeedController[EVisitorNeed.Food].Value;
            // Meals already completed are counted so the next wait needs one more closed service
            // entry.
            int meals = visitor.History.Entries.OfType<VisitorHistoryEntryService>().Count(e => !e.IsOpen);

            Assert.True(RunUntil(() => visitor.History.Entries.OfType<VisitorHistoryEntryService>().Count(e => !e.IsOpen) > meals, 150));

            // The meal raised food by more than 20 over its value before the meal.
            Assert.True(visitor.NeedController[EVisitorNeed.Food].Value > food + 20);
        }

        [Fact]
        public void AVisitorFallsOnASlopeAndGetsUpOnceHealed()
        {
            using GameHost game = m_game;
            Visitor visitor = FallenSkier();
            Assert.Equal(AgentLocomotionState.Falling, visitor.Agent.LocomotionSystem.LocomotionState);
            // Only auto-healing fall types are left, so the fall is a light one.
            VisitorHistoryEntryFall fall = visitor.History.Entries.OfType<VisitorHistoryEntryFallLight>().Single();

            // The slope system measures slices only while the skier moves: getting up after a fall does not retrigger one
            for (int i = 0; i < 3000 && visitor.Agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Falling; i++)
            {
                m_game.Run("frames 1");
            }

            Assert.False(fall.IsOpen);
            Assert.NotEqual(AgentLocomotionState.Falling, visitor.Agent.LocomotionSystem.LocomotionState);
            // Getting up added no second light fall entry.
            Assert.Single(visitor.History.Entries.OfType<VisitorHistoryEntryFallLight>());
        }

        // A skier of the resort fallen on a slope, with only falls that heal by themselves
        private Visitor FallenSkier()
        {
            NewGame();
            BuildResort();
            VisitorsData data = Game.Data.VisitorsData;
            // Keeps only auto-healing fall types; a probability of 100 on the profile makes the
            // fall come quickly.
            data.FallingTypeWeights = data.FallingTypeWeights.Where(w => w.Type.IsAutoHealing).ToArray();
            Visitor visitor = Spawn();
            visitor.Profile.BaseFallingProbability = 100;
            Assert.True(RunUntil(() => visitor.Health.IsFallen, 120));
            return visitor;
        }

        [Fact]
        public void AVisitorClickedShowsItsPanel()
        {
            using GameHost game = m_game;
            NewGame();
            BuildResort();
            Visitor visitor = Spawn();
            m_game.Run("frames 2", "mouse-object Skier(Clone)", "click", "frames 2");

            // Clicking the skier object selects the visitor's agent; the panel shows the profile
            // name and a satisfaction of 75%.
            Assert.Same(visitor.Agent.Selectable, Interface.SelectionService.Selection);
            string screen = m_game.Host.Screen();
            Assert.Contains("Selection/Panel/Type: \"Beginners\"", screen);
            Assert.Contains("Contents/Visitor/Satisfaction/Percent: \"75%\"", screen);

            // Its history lines, taken again from their pool at each new entry, follow the history (newest first)
            Assert.True(RunUntil(() => visitor.History.Entries.Count() >= 4, 240));
            Transform lines = GameObject.Find("UI").transform.Find("HUD/Selection/Panel/Contents/Visitor/History/Lines");
            var shown = Enumerable.Range(0, lines.childCount).Select(i => lines.GetChild(i).GetComponent<VisitorSelectionHistoryLine>().Entry);
            // The panel's lines show the first five history entries in order.
            Assert.Equal(visitor.History.Entries.Take(5), shown);
        }

        [Fact]
        public void AVisitorLeftFallenWithoutSkiPatrolLeavesWithItsNeedsCut()
        {
            using GameHost game = m_game;
            NewGame();
            BuildResort();
            VisitorsData data = Game.Data.VisitorsData;
            // Only fall types that need a healer are left, and no ski patrol is built.
            data.FallingTypeWeights = data.FallingTypeWeights.Where(w => !w.Type.IsAutoHealing).ToArray();
            Visitor visitor = Spawn();
            visitor.Profile.BaseFallingProbability = 100;

            Assert.True(RunUntil(() => visitor.Health.IsFallen, 120));
            Assert.True(visitor.Health.IsWaitingHealer);
            float satisfaction = visitor.NeedController.GetSatisfaction();

            Assert.True(RunUntil(() => !Game.ResortService.Visitors.Contains(visitor), 100));
            // kept is the share of needs left after leaving fallen: a 40 percent loss gives 0.6,
            // so the recorded satisfaction must be at most 0.6 × satisfaction, plus 1 of slack.
            float kept = 1f - data.FallingDespawnNeedsLostPercentage / 100f;
            Assert.InRange(Beginners.VisitorHistory.Single().Satisfaction, 0, satisfaction * kept + 1);
        }

        // Two skiers lie fallen waiting for help; a staffed ski patrol hut sends its one patrol to the one whose waiting
        // time runs out first, heals it, then goes for the other
        [Fact]
        public void TheSkiPatrolOfAStaffedHutHealsTheFallenSkierWhoseFallRunsOutFirst()
        {
            using GameHost game = m_game;
            NewGame();
            BuildResort();
            VisitorsData data = Game.Data.VisitorsData;
            data.FallingTypeWeights = data.FallingTypeWeights.Where(w => !w.Type.IsAutoHealing).ToArray();
            Visitor urgent = Spawn();
            urgent.Profile.BaseFallingProbability = 100;
            // urgent falls first, so when other falls, urgent's remaining waiting time is already
            // lower.
            Assert.True(RunUntil(() => urgent.Health.IsWaitingHealer, 120));
            Visitor other = Spawn();
            Assert.True(RunUntil(() => other.Health.IsWaitingHealer, 60));
            // Sets the profile back to no falls once both are down, so no new fall disturbs the
            // order being checked.
            other.Profile.BaseFallingProbability = 0;
            Assert.True(urgent.Health.FallingTimeRemaing < other.Health.FallingTimeRemaing);

            // Two frames after the hut is built, its single agent is already assigned to urgent
            // while other still waits.
            var hut = (SkipatrolHutScript)ResearchTests.Build<SkipatrolHutScript>(-30f, -350f).Script;
            m_game.Run("frames 2");
            Assert.Same(hut.BuildingAspect.Agents.Single(), urgent.Health.Healer);
            Assert.True(other.Health.IsWaitingHealer);

            Assert.True(RunUntil(() => !urgent.Health.IsFallen, 60));
            Assert.Contains(urgent, Game.ResortService.Visitors);
            // Once urgent is healed, the patrol takes other within five seconds.
            Assert.True(RunUntil(() => other.Health.Healer != null, 5));
        }

        [Fact]
        public void AVisitorLeavesAtTheEndOfItsStayAndItsSatisfactionMakesTheReputation()
        {
            using GameHost game = m_game;
            NewGame();
            // With no visitor yet, the average satisfaction equals the data's base value.
            Assert.Equal(Game.DemoData.VisitorBaseSatisfaction, Game.DemoGameplayControler.AverageSatisfaction);
            BuildResort();
            Visitor visitor = Spawn();
            m_game.Run("seconds 10");
            // Moves the start time back by the whole stay (days × hours per day), so the visitor
            // wants to leave.
            visitor.TimeStartedHours -= Game.DemoData.VisitorStayTimeInDays * Game.GameTimeMapping.DayLengthInHours;
            Assert.True(visitor.WantToLeave);

            Assert.True(RunUntil(() => !Game.ResortService.Visitors.Contains(visitor), 120));
            Assert.DoesNotContain(visitor.Agent, Game.AgentSimulation.Agents);
            // The visitor's agent is removed from the simulation and its last node is in the ski
            // centre zone.
            Assert.Same(SkiCentreNode.Zone, visitor.Agent.CurrentNode.Zone);
            float satisfaction = Beginners.VisitorHistory.Single().Satisfaction;
            Assert.Equal(visitor.NeedController.GetSatisfaction(), satisfaction);
            // One frame later the average satisfaction is above the base value.
            m_game.Run("frames 1");
            Assert.True(Game.DemoGameplayControler.AverageSatisfaction > Game.DemoData.VisitorBaseSatisfaction);
        }
    }
}
