/*
 * Tests the route search over a hand-built graph whose edges are Link services registered on their
 * entry nodes. Each test starts a search with BeginSearch from a node and a Mode that fixes the
 * search type and goals, steps it with Iterate, then reads Complete and the service keys of each
 * run. Mode prices every service by the straight distance from its entry to its exit node and ends
 * exploration at A. xUnit builds a new instance for each fact, so the graph is rebuilt per test
 * and closing Food in one test does not carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    // The visitors' route search (VisitorPathfinder, and Pathfinder on top of it) over a small navigation graph:
    //   A --walk--> B --lift--> C --run--> M --run--> A, a food service at C, and a node L reached by nothing.
    public class VisitorPathfinderTests
    {
        /// <summary>
        /// Creating a Link is enough to add an edge, since its constructor registers it on its
        /// entry node; Open backs Enabled so a test can close it.
        /// </summary>
        class Link : IVisitorNodeService
        {
            public string Key { get; }
            public VisitorNodeServiceType Type { get; }
            public NavigationNode EntryNode { get; }
            public NavigationNode ExitNode { get; }
            public bool Open = true;

            public Link(string key, NavigationNode from, NavigationNode to, VisitorNodeServiceType type = VisitorNodeServiceType.LinkEntry)
            {
                Key = key;
                EntryNode = from;
                ExitNode = to;
                Type = type;
                from.RegisterService(this);
            }

            public bool Enabled() => Open;
            public IAgentSystem GetSystem() => null;
        }

        /// <summary>
        /// Started counts Start calls so a test can check the search started the mode once;
        /// CanTakeService accepts every service.
        /// </summary>
        class Mode : PathfindSearchMode
        {
            public PathfindSearchType SearchType { get; set; }
            public List<IVisitorNodeService> Goals { get; set; }
            public int Started;

            public void Start() => Started++;
            public bool CanTakeService(PathfindingSearchNode currentNode, IVisitorNodeService nextService) => true;
            /// <summary>
            /// Worked costs: walk 10, lift sqrt(10² + 100²) ≈ 100.5, run1 and run2 ≈ 50.25 each,
            /// shortcut 100, food 0 since it starts and ends at C.
            /// </summary>
            public float GetCost(IVisitorNodeService service) => Vector2.Distance(service.EntryNode.Position, service.ExitNode.Position);
            /// <summary>
            /// Stopping at A bounds the cyclic graph: every loop from A ends when it comes back to
            /// A.
            /// </summary>
            public bool StopExplorationAt(PathfindingSearchNode currentNode) => currentNode.Node.Name == "A";
            public float GetHeuristicCost(PathfindingSearchNode from, NavigationNode to) => Vector2.Distance(from.Node.Position, to.Position);
        }

        /// <summary>
        /// L at (500, 500) has no link leading into it, so no search can reach it.
        /// </summary>
        readonly NavigationNode A = Node("A", 0, 0), B = Node("B", 10, 0), C = Node("C", 0, 100), M = Node("M", 5, 50), L = Node("L", 500, 500);
        readonly Link Food;

        public VisitorPathfinderTests()
        {
            new Link("walk", A, B);
            new Link("lift", B, C);
            new Link("run1", C, M);
            new Link("run2", M, A);
            new Link("shortcut", C, A);
            // Food is a Service-type link from C to C, a goal taken in place rather than an edge
            // to another node.
            Food = new Link("food", C, C, VisitorNodeServiceType.Service);
        }

        static NavigationNode Node(string name, float x, float y) => new NavigationNode(Guid.NewGuid(), name, new Vector2(x, y));

        /// <summary>
        /// Flattens a run into its services' keys in order, the form the assertions compare.
        /// </summary>
        static string[] Keys(PathfindingRun run) => run.Services.Select(s => s.Key).ToArray();

        [Fact]
        public void UseGoal_FindsTheCheapestPathAndTakesTheGoal()
        {
            var pathfinder = new VisitorPathfinder();
            var mode = new Mode { SearchType = PathfindSearchType.UseGoal, Goals = new List<IVisitorNodeService> { Food } };

            // A single Iterate call with a budget of 5000 is expected to finish this small graph.
            pathfinder.BeginSearch(A, mode);
            pathfinder.Iterate(5000);

            Assert.Equal(1, mode.Started);
            Assert.True(pathfinder.Complete);
            // The only way from A to C is walk then lift (10 + 100.5), and the goal food is
            // appended as taken.
            Assert.Equal(new[] { "walk", "lift", "food" }, Keys(pathfinder.Runs.Single()));
        }

        [Fact]
        public void UseGoal_SkipsAClosedGoal_AndAnUnreachableOneIsNotComplete()
        {
            var pathfinder = new VisitorPathfinder();
            // With its goal disabled the search ends with no run and Complete false.
            Food.Open = false;
            pathfinder.BeginSearch(A, new Mode { SearchType = PathfindSearchType.UseGoal, Goals = new List<IVisitorNodeService> { Food } });
            pathfinder.Iterate(5000);
            Assert.False(pathfinder.Complete);
            Assert.Empty(pathfinder.Runs);

            // The same pathfinder is started again, now for a goal on L, which no link reaches.
            var away = new Link("away", L, L, VisitorNodeServiceType.Service);
            pathfinder.BeginSearch(A, new Mode { SearchType = PathfindSearchType.UseGoal, Goals = new List<IVisitorNodeService> { away } });
            pathfinder.Iterate(5000);
            Assert.False(pathfinder.Complete);
        }

        [Fact]
        public void MoveToGoal_StopsAtTheGoalNodeWithoutTakingIt()
        {
            var pathfinder = new VisitorPathfinder();
            var home = new Link("home", A, A, VisitorNodeServiceType.Service);

            // From C, A is reached by shortcut (100) or run1 + run2 (≈ 100.5); the cheaper
            // shortcut wins and home itself is not in the run.
            pathfinder.BeginSearch(C, new Mode { SearchType = PathfindSearchType.MoveToGoal, Goals = new List<IVisitorNodeService> { home } });
            pathfinder.Iterate(5000);

            Assert.True(pathfinder.Complete);
            Assert.Equal(new[] { "shortcut" }, Keys(pathfinder.Runs.Single()));
        }

        [Fact]
        public void Exploration_EnumeratesEveryRunUpToWhereTheModeStops()
        {
            var pathfinder = new VisitorPathfinder();

            pathfinder.BeginSearch(A, new Mode { SearchType = PathfindSearchType.Exploration });
            pathfinder.Iterate(5000);

            Assert.True(pathfinder.Complete);
            var runs = pathfinder.Runs.Select(r => string.Join(",", Keys(r))).OrderBy(r => r).ToArray();
            // From A the only path is walk then lift to C; from C, shortcut or run1 then run2 lead
            // back to A, where the mode stops, giving exactly two runs.
            Assert.Equal(new[] { "walk,lift,run1,run2", "walk,lift,shortcut" }, runs);
        }

        [Fact]
        public void Pathfinder_GivesTheSectionsToATargetNode()
        {
            // GetPath takes a visitor profile, made here directly as a ScriptableObject with Easy
            // skill, and fills the queue with the sections of the path.
            var profile = ScriptableObject.CreateInstance<VisitorProfile>();
            profile.Skill = SkiingLevel.Easy;
            var sections = new Queue<PathfindingSection>();

            Assert.True(new Pathfinder().GetPath(profile, B, C, sections));

            // B to C is a single lift ride, so one section from B to C.
            var section = sections.Single();
            Assert.Equal("lift", section.Service.Key);
            Assert.Same(B, section.From);
            Assert.Same(C, section.To);
            // With no link into L, GetPath returns false.
            Assert.False(new Pathfinder().GetPath(profile, A, L, new Queue<PathfindingSection>()));
        }
    }
}
