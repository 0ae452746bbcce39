using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class ZoneMovementTests
    {
        // A walk across a zone follows the gradient that the zone's movement jobs (inside-zone, obstacles from the
        // spatial container's native cell data, cell movement, distance from the node, gradient) compute over native
        // grids: a visitor leaving from the west of the ski centre's zone (x -24..24, z -366..-346) goes around a
        // blocking polygon that stands on the straight line to the ski centre's node at (0, -356).
        [Fact]
        public void AWalkAcrossAZoneGoesAroundABlockingPolygon()
        {
            using GameHost game = Level.Start();
            // The wall covers x -12..-8, z -366..-352, between the start and the node. The only
            // way past is the 6-unit gap at z -352..-346.
            Polygon wall = new Polygon(new[] { new Vector2(-12f, -366f), new Vector2(-8f, -366f), new Vector2(-8f, -352f), new Vector2(-12f, -352f) });
            World.SpatialContainer.Register(wall, (int)Game.Data.Layers.NavigationBlocked, (object)null);
            NavigationNode start = Game.NavigationSystem.CreateNavigationNode("West", new Vector2(-20f, -362f));
            Visitor visitor = Game.AgentSimulation.CreateNewVisitor(Game.Data.VisitorsData.VisitorProfiles[0], start);
            visitor.TimeStartedHours = -1000f;

            bool crossedWall = false;
            // The 900-frame cap keeps a stuck visitor from hanging the test.
            for (int i = 0; i < 900 && !visitor.Finished; i++)
            {
                game.Host.Frames(1);
                // Checked every frame, because a crossing would not show in the final position.
                crossedWall |= wall.Contains(visitor.Agent.SimulationPosition2D);
            }

            Assert.True(visitor.Finished);
            Assert.False(crossedWall);
        }
    }
}
