/*
 * Each test starts a new game, drives the placement and selection UI with scripted commands, then
 * checks the screen lines and the live state behind them: building states, transforms, the spatial
 * container, navigation zones and nodes, terrain heights and construction sites. Building finds a
 * building by the start of its name, and PlaceLodge and PlaceRestaurant are fixed command runs
 * that several tests reuse. A placement here takes two clicks before the building becomes a
 * construction site, and a right click cancels the current tool step.
 */
using System.Linq;
using DORBEDEX.Unity;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    // The building jobs as Player/commands/buildings.txt runs them: toolbar, placement tool, construction, selection.
    public class BuildingTests
    {
        /// <summary>
        /// An index such as [0] is appended to pick one item: [0] is the constructor lodge and [1]
        /// the snowgroomer garage.
        /// </summary>
        private const string Maintenance = "UI/Panels/MaintenancePanel/Lines/Line widget/BuildingToolbarMaintenanceItem(Clone)";
        private const string Restaurant = "UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)";
        private const string Constructing = "UI/HUD/Selection/Panel/Contents/Constructing";

        private static readonly string[] NewGame = { "frames 10", "press Canvas/MainMenu/Play", "seconds 10" };

        // The lodge on the north border of the ski centre's area, built at once
        private static readonly string[] PlaceLodge =
        {
            "press UI/HUD/Toolbar/Maintenance", "press " + Maintenance + "[0]", "frames 2", "mouse-world 0 -343", "click", "click", "frames 2"
        };

        // A restaurant snapped to the east border of the area
        private static readonly string[] PlaceRestaurant =
        {
            "press UI/HUD/Toolbar/Services", "press " + Restaurant, "frames 2", "mouse-world 27 -356", "click", "click", "frames 2"
        };

        /// <summary>
        /// Returns the first match in the service's list, so with two restaurants it returns the
        /// earlier one; First throws when no name matches.
        /// </summary>
        private static BuildingController Building(string name)
        {
            return Game.BuildingService.Buildings.First(b => b.Name.ToString().StartsWith(name));
        }

        [Fact]
        public void ToolbarListsTheUnlockedBuildingsWithTheirTooltipAndFollowsUnlocks()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            // Hovering the first item opens the panel's tooltip for the lodge.
            game.Run("press UI/HUD/Toolbar/Maintenance", "hover " + Maintenance + "[0]");

            string screen = game.Host.Screen();
            Assert.Contains(Maintenance + "[0]/Name: \"Constructor lodge\"", screen);
            Assert.Contains(Maintenance + "[1]/Name: \"Snowgroomer garage\"", screen);
            Assert.Contains("UI/Panels/MaintenancePanel/Tooltip/Name: \"Constructor lodge\"", screen);
            Assert.Contains("MoveSpeed/Content/Value: \"1000 m/h\"", screen);
            // The mechanic workshop is still locked, so neither the toolbar nor the tooltip names
            // it.
            Assert.DoesNotContain("Mechanic workshop", screen);

            // Unlocking through the session, with the building found by its script type, needs
            // only one frame to show in the toolbar.
            Game.GameplaySession.Buildings.Unlock(Game.Data.BuildingsData.Buildings.First(b => b.BuildingScript is MechanicWorkshopScript));
            game.Run("frames 1");
            Assert.Contains("Name: \"Mechanic workshop\"", game.Host.Screen());
        }

        [Fact]
        public void ThePlacementToolSnapsValidatesAndPlacesTheBuilding()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            // A single click far from the ski area leaves a ghost with an error tooltip.
            game.Run("press UI/HUD/Toolbar/Services", "press " + Restaurant, "frames 2", "mouse-world 40 -320", "click", "frames 2");

            BuildingController ghost = Building("Restaurant");
            Assert.Equal(BuildingState.Ghost, ghost.State);
            Assert.Contains("ConstructionTooltip/Panel/Text: \"Must touch the ski area\"", game.Host.Screen());

            // Near the area's east border the ghost snaps onto it, facing out
            game.Run("mouse-world 27 -356", "click", "click", "frames 2");
            Assert.Equal(BuildingState.Constructing, ghost.State);
            // The mouse was at x 27, but the building stands at x 24: snapping moved it 3 units
            // west onto the border.
            Assert.True(Vector3.Distance(new Vector3(24f, 6f, -356f), ghost.BuildingComponent.transform.position) < 0.05f);
            // A forward within 1 degree of +x means the building faces east, away from the area.
            Assert.True(Vector3.Angle(Vector3.right, ghost.BuildingComponent.transform.forward) < 1f);
            Assert.DoesNotContain("ConstructionTooltip", game.Host.Screen());

            // Its collision is registered, the tree beside it hidden, its area joined the ski centre's zone
            Assert.Contains(World.SpatialContainer.QueryPoint(new Vector2(24f, -356f), Game.Data.Layers.ConstructionGround), p => p.GameObject == ghost.GameObject);
            Assert.Equal(0u, Game.TreeSystem.InstancingSystem.Renderer.InstanceStates.Items[345].Enabled);
            Assert.Single(Game.NavigationSystem.Zones);
            // The zone's polygon now reaches (14, -356), 10 units west of the restaurant's centre.
            Assert.True(Game.NavigationSystem.Zones.Values.Single().Polygon.Contains(new Vector2(14f, -356f)));
            Assert.Contains(ghost.GetNodeByName("Entry"), Game.NavigationSystem.Nodes);

            // One press of the same item starts the tool again, once placed and once cancelled: a second one on the
            // same spot is refused, one further south is placed
            game.Run("press " + Restaurant, "frames 2", "mouse-world 24 -356", "click", "frames 2");
            // Pressing the item again restarts the tool, and on the first restaurant's spot the
            // tooltip names that restaurant as the blocker.
            Assert.Contains("ConstructionTooltip/Panel/Text: \"Blocked by Restaurant\"", game.Host.Screen());
            game.Run("mouse-world 0 -380", "frames 2");
            // At (0, -380) the ski centre blocks instead.
            Assert.Contains("ConstructionTooltip/Panel/Text: \"Blocked by Ski centre\"", game.Host.Screen());
            game.Run("click right", "frames 2");
            // The right click removed the cancelled ghost, leaving one restaurant of this kind.
            Assert.Single(Game.BuildingService.Buildings, b => b.Descriptor == ghost.Descriptor);
            game.Run("press " + Restaurant, "frames 2", "mouse-world 27 -372", "click", "click", "frames 2");
            // Pressed again, the tool places a second restaurant 16 units further south, at z
            // -372.
            Assert.Equal(2, Game.BuildingService.Buildings.Count(b => b.Descriptor == ghost.Descriptor && b.State == BuildingState.Constructing));
        }

        // The world border's walls, obstacles of the level scene, refuse a restaurant half off the terrain at a lift's exit
        [Fact]
        public void ABuildingHalfOffTheTerrainIsRefused()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            // A surface lift from z -360 to z -490 is laid first, then a restaurant is placed 20
            // units past its exit, at z -510.
            game.Run("press UI/HUD/Toolbar/Lifts", LiftTests.SurfaceLiftItem,
                "mouse-world -40 -360", "click", "mouse-world -40 -490", "click", "frames 2",
                "press UI/HUD/Toolbar/Services", "press " + Restaurant, "frames 2", "mouse-world -40 -510", "click", "click", "frames 2");

            Assert.Contains("ConstructionTooltip/Panel/Text: \"Blocked by the edge of the map\"", game.Host.Screen());
            // The refused restaurant stays a ghost despite both clicks.
            Assert.Equal(BuildingState.Ghost, Building("Restaurant").State);
        }

        // Each of the three validations names a rock of the scene by the cliff's term
        [Fact]
        public void ABuildingALiftAndASlopeOnARockAreBlockedByACliff()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            // Hovering alone, with no click, already shows the refusal.
            game.Run("press UI/HUD/Toolbar/Services", "press " + Restaurant, "frames 2", "mouse-world 150 -200", "frames 2");
            Assert.Contains("ConstructionTooltip/Panel/Text: \"Blocked by a cliff\"", game.Host.Screen());

            // The restaurant tool is cancelled, and the second station of a surface lift is
            // hovered across the rock.
            game.Run("click right", "press UI/HUD/Toolbar/Lifts", LiftTests.SurfaceLiftItem,
                "mouse-world 150 -260", "click", "mouse-world 150 -120", "frames 2");
            Assert.Contains("ConstructionTooltip/Panel/Text: \"Blocked by a cliff\"", game.Host.Screen());

            // The slope is drawn the other way, from z -120 to z -260, over the same rock.
            game.Run("click right", "click right", "press UI/HUD/Toolbar/Lifts", "press UI/HUD/Toolbar/Slopes",
                "press UI/Panels/SlopesPanel/Lines/Line widget/BuildingToolbarSlopeItem(Clone)", "mouse-world 150 -120", "click", "mouse-world 150 -260", "frames 2");
            Assert.Contains("ConstructionTooltip/Panel/Text: \"Blocked by a cliff\"", game.Host.Screen());
        }

        [Fact]
        public void TheGhostShapesTheTerrainUnderItUntilCancelled()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            game.Run("press UI/HUD/Toolbar/Services", "press " + Restaurant, "frames 2", "mouse-world 0 -140", "frames 2");

            // A point 10 units towards +z from the ghost's centre, inside the ground the ghost
            // reshapes.
            Vector2 behind = new Vector2(0f, -130f);
            // UnmodifiedTerrain gives the height from before the ghost's reshaping.
            float ground = World.UnmodifiedTerrain.Project(behind).y;
            float ghost = Building("Restaurant").BuildingComponent.transform.position.y;
            // The ghost stands more than 1 unit below that ground, and the live terrain follows
            // the ghost to within 0.5.
            Assert.True(ground - ghost > 1f);
            Assert.Equal(ghost, World.Terrain.Project(behind).y, 0.5f);

            // Cancelling restores the original height to within 0.01.
            game.Run("click right", "frames 2");
            Assert.Equal(ground, World.Terrain.Project(behind).y, 0.01f);
        }

        [Fact]
        public void TheConstructorOfAStaffedLodgeBuildsTheSite()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            game.Run(PlaceLodge);
            // Staffing the lodge's second work slot from the maintenances screen opens it.
            game.Run("press UI/HUD/Stats/Maintenances", "press UI/Screens/Maintenances/Lines/StatsMaintenanceLine(Clone)/Workers/Slots/WorkSlot(Clone)[1]",
                "frames 1");
            Assert.Contains("StatsMaintenanceLine(Clone)/Status: \"Open\"", game.Host.Screen());
            game.Run("press UI/Screens/Maintenances/Close");
            game.Run(PlaceRestaurant);
            // Clicking the site selects it, so its construction panel shows; forty seconds give
            // the constructor time to reach it.
            game.Run("mouse-world 24 -356", "click", "seconds 40");

            BuildingController site = Building("Restaurant");
            // The lodge's first agent is cast to Constructor, and the cast throws if it is
            // anything else.
            Constructor constructor = (Constructor)((ConstructorLodgeScript)Building("Constructor").Script).BuildingAspect.Agents[0];
            Assert.Equal(BuildingState.Constructing, site.State);
            // Assert.Equal goes through Vector3.Equals, which compares exactly rather than with
            // the tolerance of ==, so the constructor must stand exactly at the site's position.
            Assert.Equal(site.BuildingComponent.transform.position, constructor.Position);
            // Only the first digit of the progress value is checked.
            Assert.Contains(Constructing + "/Progress/Gauge/Value: \"4", game.Host.Screen());

            // Sixty more seconds, a hundred in all, complete the restaurant, and its service panel
            // then shows the capacity.
            game.Run("seconds 60");
            Assert.Equal(BuildingState.Complete, site.State);
            Assert.Contains("Contents/Service/Capacity/Value: \"3 skiers\"", game.Host.Screen());
        }

        [Fact]
        public void RaisingTheSitePriorityMakesItTheNextToBuild()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            game.Run(PlaceRestaurant);
            // The second restaurant goes to the west border at x -27, and the last click, at -24,
            // selects it.
            game.Run("press UI/HUD/Toolbar/Services", "press UI/HUD/Toolbar/Services", "press " + Restaurant, "frames 2", "mouse-world -27 -356",
                "click", "click", "frames 2", "mouse-world -24 -356", "click");
            // The first building in the list is neither restaurant, so skipping it leaves the east
            // site then the west one, in placement order.
            ConstructionSiteAspect[] sites = Game.BuildingService.Buildings.Skip(1).Select(b => b.GameElement.GetAspectOfType<ConstructionSiteAspect>()).ToArray();
            ConstructionSiteAspect east = sites[0];
            ConstructionSiteAspect west = sites[1];
            Vector3 nearEast = new Vector3(30f, 6f, -356f);
            // Six units east of the east site, the service hands out the east site while
            // priorities are equal.
            Assert.Same(east, Game.ConstructionService.GetConstructionSite(nearEast));

            // Choosing the third priority on the selected west site's panel raises that site.
            game.Run("press " + Constructing + "/Priorities/List/SelectionConstructingPriority(Clone)[2]");
            Assert.Contains("SelectionConstructingPriority(Clone)[2]: toggle on", game.Host.Screen());
            Assert.Contains("SelectionConstructingPriority(Clone)[1]: toggle off", game.Host.Screen());
            // The raised priority now wins over distance: the west site is returned even next to
            // the east one.
            Assert.Same(west, Game.ConstructionService.GetConstructionSite(nearEast));
        }

        [Fact]
        public void ASelectedBuildingShowsItsPanelTheCameraFocusesAndItIsDestroyed()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            game.Run(PlaceLodge);
            BuildingController lodge = Building("Constructor");
            NavigationNode entry = lodge.GetNodeByName("Entry");
            // Counted before selection, so the destroy check can expect exactly one area fewer.
            int areas = Game.NavigationGeometryService.ZoneSystem.Areas.Count;
            // Clicking 3 units towards -z from the lodge's placement point selects it.
            game.Run("mouse-world 0 -346", "click");

            string panel = "UI/HUD/Selection/Panel/Contents/Constructor";
            Assert.Contains("UI/HUD/Selection/Panel/Name: \"Constructor lodge #", game.Host.Screen());
            Assert.Contains(panel + "/Agents/Value: \"1\"", game.Host.Screen());

            game.Run("press " + panel + "/Zoom");
            // Zoom sets the orbital camera's target exactly to the lodge's position.
            Assert.Equal(lodge.BuildingComponent.transform.position, ((OrbitalCameraController)Interface.CameraController).Target);

            game.Run("press " + panel + "/Destroy", "frames 2");
            Assert.DoesNotContain(lodge, Game.BuildingService.Buildings);
            Assert.DoesNotContain("UI/HUD/Selection/Panel", game.Host.Screen());
            // After destruction, the construction-ground layer is empty at the clicked point.
            Assert.Empty(World.SpatialContainer.QueryPoint(new Vector2(0f, -346f), Game.Data.Layers.ConstructionGround));
            Assert.Equal(areas - 1, Game.NavigationGeometryService.ZoneSystem.Areas.Count);
            Assert.DoesNotContain(entry, Game.NavigationSystem.Nodes);
            // No exception text may reach the output during selection, zoom or destruction.
            Assert.DoesNotContain("Exception", game.Output.ToString());
        }
    }
}
