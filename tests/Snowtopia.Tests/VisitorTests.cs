using System.Linq;
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    // Visitors in the demo level, whose ski centre zone spans x -24..24, z -366..-346 with its node at (0, -356).
    public class VisitorTests
    {
        static NavigationNode Node(float x, float z) => Game.NavigationSystem.CreateNavigationNode("Test", new Vector2(x, z));

        static Polygon Rect(float x0, float z0, float x1, float z1) =>
            new Polygon(new[] { new Vector2(x0, z0), new Vector2(x1, z0), new Vector2(x1, z1), new Vector2(x0, z1) });

        static Visitor Beginner(NavigationNode node) => Game.AgentSimulation.CreateNewVisitor(Game.Data.VisitorsData.VisitorProfiles[0], node);

        // A visitor starving for food plans, through its brain's need search, the walk to the nearest food service it
        // can reach: not the nearer one in a zone apart, nor a service of another need.
        [Fact]
        public void AHungryVisitorPlansTheWalkToTheNearestFoodItCanReach()
        {
            using GameHost game = Level.Start();
            NavigationNode start = Node(-20f, -362f);
            NavigationNode energy = Node(-16f, -356f), near = Node(8f, -350f), far = Node(20f, -350f);
            Game.NavigationGeometryService.CreateArea(Rect(-60f, -366f, -40f, -346f), 0f);
            NavigationNode apart = Node(-42f, -356f);
            energy.RegisterService(new VisitorNeedService(energy, EVisitorNeed.Energy, null));
            foreach (NavigationNode food in new[] { near, far, apart })
            {
                food.RegisterService(new VisitorNeedService(food, EVisitorNeed.Food, null));
            }
            Visitor visitor = Beginner(start);
            visitor.NeedController.ModifyNeed(EVisitorNeed.Food, -100f);

            IVisitorNodeService[] plan = ((VisitorDynamicPlan)visitor.Brain.MakePlan(start)).Services.ToArray();

            Assert.Equal(2, plan.Length);
            Assert.IsType<ZoneVisitorNodeService>(plan[0]);
            Assert.Same(near, plan[0].ExitNode);
            Assert.Equal((near, EVisitorNeed.Food), (plan[1].EntryNode, ((VisitorNeedService)plan[1]).Need));
        }

        // A visitor whose stay is over walks to the ski centre and leaves. The zone's walk follows the gradient that
        // the zone's movement jobs compute over native grids, around a blocking polygon on the straight line.
        [Fact]
        public void AVisitorWhoseStayIsOverWalksAroundAnObstacleToTheSkiCentreAndLeaves()
        {
            using GameHost game = Level.Start();
            Polygon wall = Rect(-12f, -366f, -8f, -352f);
            World.SpatialContainer.Register(wall, (int)Game.Data.Layers.NavigationBlocked, (object)null);
            Visitor visitor = Beginner(Node(-20f, -362f));
            visitor.TimeStartedHours = -1000f;

            bool crossedWall = false;
            for (int i = 0; i < 900 && !visitor.Finished; i++)
            {
                game.Host.Frames(1);
                crossedWall |= wall.Contains(visitor.Agent.SimulationPosition2D);
            }

            Assert.True(visitor.Finished);
            Assert.False(crossedWall);
            game.Host.Frames(1);
            Assert.Empty(Game.AgentSimulation.Agents);
        }
    }
}
