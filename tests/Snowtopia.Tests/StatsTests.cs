/*
 * Places a restaurant and opens the stats screen. The test checks that only the selected tab's
 * window is listed and that the Services tab lists the restaurant. It then checks that Zoom moves
 * the orbital camera to the restaurant's camera target and that Close removes the screen.
 */
using System.Linq;
using DORBEDEX.Unity;
using Xunit;

namespace Snowtopia.Tests
{
    public class StatsTests
    {
        [Fact]
        public void TheStatsScreenSwitchesTabsAndZoomsOnABuildingOfALine()
        {
            using GameHost game = new GameHost();
            // The same steps as in the sign test: place a restaurant, hold F11, then open the
            // stats screen.
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Toolbar/Services",
                "press UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)", "frames 2", "mouse-world 27 -356", "click", "click",
                "hold F11", "frames 2", "release F11", "press UI/HUD/Menu/Stats");
            string windows = "UI/Screens/Stats/Windows/";
            string screen = game.Host.Screen();
            Assert.Contains(windows + "Visitors/Profiles/ProfileLine(Clone)/Name: \"Beginners\"", screen);
            // The tab that is open shows a disabled button, and only its window appears in the
            // dump.
            Assert.Contains("UI/Screens/Stats/Tabs/Visitors: button disabled", screen);
            Assert.DoesNotContain(windows + "Services/", screen);

            game.Run("press UI/Screens/Stats/Tabs/Services", "frames 1");
            screen = game.Host.Screen();
            Assert.Contains(windows + "Services/ServicesCount: \"1\"", screen);
            // The line name starts with "Restaurant #"; the text after it is not checked.
            Assert.Contains(windows + "Services/Lines/ServiceLine(Clone)/Name: \"Restaurant #", screen);
            Assert.Contains(windows + "Services/Lines/ServiceLine(Clone)/Status: \"Closed\"", screen);
            Assert.DoesNotContain(windows + "Visitors/", screen);

            game.Run("press " + windows + "Services/Lines/ServiceLine(Clone)/Zoom");
            BuildingController restaurant = Game.BuildingService.Buildings.First(b => b.Script is VisitorNeedBuildingScript);
            OrbitalCameraController camera = (OrbitalCameraController)Interface.InterfaceService.CameraController;
            // Zoom sets the camera target to the restaurant's `CameraTarget` position.
            Assert.Equal(restaurant.BuildingRuntimeParameters.CameraTarget.Position, camera.Target);

            game.Run("press UI/Screens/Stats/Close");
            Assert.DoesNotContain("UI/Screens/Stats", game.Host.Screen());
        }
    }
}
