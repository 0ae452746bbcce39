/*
 * Builds lifts with the toolbar and mouse clicks, and checks them at each stage: placement rules,
 * construction, connection to slopes and navigation, staffing, damage and demolition. Construction
 * is skipped by advancing each site directly. LiftBuilding looks the lift up again on every call,
 * so it returns null once the lift is gone.
 */
using System;
using System.Linq;
using DORBEDEX.Unity;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class LiftTests
    {
        /// <summary>
        /// Entry 0 of the lifts panel line is the surface lift. It is internal so other test
        /// classes in the assembly can place one.
        /// </summary>
        internal const string SurfaceLiftItem = "press UI/Panels/LiftsPanel/Lines/Line widget/LiftBuildingToolbarItem(Clone)[0]";
        /// <summary>
        /// Entry 1 of the same line is the chair lift.
        /// </summary>
        private const string ChairLiftItem = "press UI/Panels/LiftsPanel/Lines/Line widget/LiftBuildingToolbarItem(Clone)[1]";

        private static BuildingController LiftBuilding()
        {
            // SingleOrDefault returns null when no lift exists and throws if there are two, so
            // each test builds at most one lift.
            return Game.BuildingService.Buildings.SingleOrDefault(b => b.Script is LiftScript);
        }

        [Fact]
        public void ABuiltChairLiftRunsOnceConnectedAndStaffedFromTheStatistics()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5", "press UI/HUD/Toolbar/Lifts", ChairLiftItem,
                "mouse-world 10 -343", "click", "mouse-world 10 -40", "click", "frames 2");

            BuildingController building = LiftBuilding();
            Lift lift = ((LiftScript)building.Script).Lift;
            Assert.Equal(BuildingState.Constructing, building.State);
            // The entry height is compared to one decimal place.
            Assert.Equal(6f, lift.EntryPosition.y, 1);
            Assert.True(lift.LiftComponent.UphillCablePoint.Count > 3);
            // Each uphill cable point must stay more than 3 m above the terrain beneath it.
            Assert.All(lift.LiftComponent.UphillCablePoint, p => Assert.True(p.position.y > World.Terrain.Project(p.position.ToHorizontal()).y + 3f));
            Assert.NotNull(lift.LiftComponent.SelectionCollider);

            SlopeTests.DrawSlope(game, "3 -32", "-20 -150", "-15 -344");
            foreach (BuildingController b in Game.BuildingService.Buildings)
            {
                b.GameElement.GetAspectOfType<ConstructionSiteAspect>()?.Advance(1000f);
            }
            game.Run("frames 2");

            Assert.Equal(BuildingState.Complete, building.State);
            Assert.Contains(lift, Game.ResortService.Lifts);
            Assert.Contains(lift.NavigationEntryNode.Services, s => s is LiftVisitorNodeService);
            Assert.True(lift.IsEntryConnected && lift.IsExitConnected);
            Vector3 chair = lift.ChairSystem.Chairs[0].Component.transform.position;
            // With no worker, the first chair stays in exactly the same place for two seconds.
            game.Run("seconds 2");
            Assert.Equal(chair, lift.ChairSystem.Chairs[0].Component.transform.position);

            // Pressing the first work slot on the lift's line in the statistics screen assigns one
            // worker. Once the screen is closed, the chairs move.
            game.Run("press UI/HUD/Menu/Stats", "press UI/Screens/Stats/Tabs/Lifts",
                "press UI/Screens/Stats/Windows/Lifts/Lines/LiftLine(Clone)/Workers/Slots/WorkSlot(Clone)[0]", "press UI/Screens/Stats/Close", "seconds 2");
            Assert.Equal(1, building.GameElement.GetAspectOfType<WorkSlotOwner>().WorkersCount);
            Assert.NotEqual(chair, lift.ChairSystem.Chairs[0].Component.transform.position);
            Assert.Same(lift.AgentSystem, building.GameElement.GetAspectOfType<LiftAgentSystem>());
        }

        // A damaged lift lowers the security around its stations until the damage ends, or the lift is demolished
        [Fact]
        public void ALiftDemolishedWhileDamagedLeavesNoSecurityPenalty()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5");
            // Security is sampled at the bottom station before the lift exists. Both later checks
            // compare against this baseline.
            float security = Game.InfluenceMaps.Security[new Vector2(10f, -343f)];
            game.Run("press UI/HUD/Toolbar/Lifts", ChairLiftItem, "mouse-world 10 -343", "click", "mouse-world 10 -40", "click", "frames 2");
            LiftBuilding().GameElement.GetAspectOfType<ConstructionSiteAspect>().Advance(1000f);
            game.Run("frames 2");

            Lift lift = ((LiftScript)LiftBuilding().Script).Lift;
            // Applies the template's first damage directly, with no wear simulated.
            lift.SetCurrentDamage(lift.Template.Damages[0].Damage);
            Assert.True(Game.InfluenceMaps.Security[new Vector2(10f, -343f)] < security);
            LiftBuilding().Destroy();
            game.Run("frames 2");
            // Exact equality: demolition must remove the whole penalty, not just part of it.
            Assert.Equal(security, Game.InfluenceMaps.Security[new Vector2(10f, -343f)]);
        }

        // A slope drawn from the lift's top station shares its node: destroying the slope leaves the lift its exit
        [Fact]
        public void ASlopeDrawnFromTheLiftTopIsDestroyedAndTheLiftKeepsItsExit()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5", "press UI/HUD/Toolbar/Lifts", ChairLiftItem,
                "mouse-world 10 -343", "click", "mouse-world 10 -40", "click", "frames 2");
            LiftBuilding().GameElement.GetAspectOfType<ConstructionSiteAspect>().Advance(1000f);
            game.Run("frames 2");
            Lift lift = ((LiftScript)LiftBuilding().Script).Lift;
            Vector2 exit = lift.NavigationExitNode.Position;
            // The invariant culture keeps a dot as the decimal separator in the command text,
            // whatever the machine's locale.
            SlopeTests.DrawSlope(game, FormattableString.Invariant($"{exit.x} {exit.y}"), "-20 -150", "-15 -344");
            BuildingController slope = Game.BuildingService.Buildings.Single(b => b.Script is SlopeScript);

            slope.Destroy();
            game.Run("frames 2");
            // The exit node stays in the navigation graph after the slope that shared it is gone.
            Assert.Contains(lift.NavigationExitNode, Game.NavigationSystem.Nodes);
        }

        [Fact]
        public void ALiftTooShortIsRefused()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5", "press UI/HUD/Toolbar/Lifts", ChairLiftItem,
                "mouse-world 10 -343", "click", "mouse-world 10 -320", "click");

            Assert.Contains("UI/HUD/ConstructionTooltip/Panel/Text: \"Too short\"", game.Host.Screen());
            Assert.Equal(BuildingState.Ghost, LiftBuilding().State);

            // Two right clicks and two frames remove the ghost entirely.
            game.Run("click right", "click right", "frames 2");
            Assert.Null(LiftBuilding());
        }

        // A surface lift's path blocks navigation but is no ground footprint: the terrain under it is not flattened
        [Fact]
        public void ASurfaceLiftUpTheMountainIsBuiltOnTheGround()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5", "press UI/HUD/Toolbar/Lifts",
                SurfaceLiftItem,
                "mouse-world 10 -343", "click", "mouse-world 10 -150", "click", "frames 2");

            Assert.Equal(BuildingState.Constructing, LiftBuilding().State);
            // The terrain under the line at (10, -200) is still above 8 m, so the mountainside was
            // not levelled.
            Assert.True(World.Terrain.Project(new Vector2(10, -200)).y > 8f);
        }

        // Towers keep a usual span from the stations: a surface lift straight up the mountainside is built, on a
        // mountain twice as high it is too steep
        [Fact]
        public void ASurfaceLiftStraightUpTheMountainsideIsRefusedOnlyWhereTooSteep()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5", "press UI/HUD/Toolbar/Lifts",
                SurfaceLiftItem,
                "mouse-world 200 -230", "click", "mouse-world 230 20", "click", "frames 2");
            Assert.Equal(BuildingState.Constructing, LiftBuilding().State);

            // Raising the terrain's height scale to 600 makes the same kind of line much steeper.
            World.TerrainSystem.RuntimeHeightmap.TerrainData.size = new Vector3(1024f, 600f, 1024f);
            game.Run("press UI/HUD/Toolbar/Lifts", "press UI/HUD/Toolbar/Lifts", SurfaceLiftItem,
                "mouse-world 250 -230", "click", "mouse-world 280 20", "frames 2");
            Assert.Contains("ConstructionTooltip/Panel/Text: \"Too steep\"", game.Host.Screen());
        }
    }
}
