/*
 * Places a restaurant, then staffs and unstaffs it from the statistics screen to raise
 * notifications. It checks their widgets, the click that moves the camera, the close button, and
 * removal when the building is destroyed. Shown returns the widgets found under the controller,
 * and the test reads the same indices there as in the numbered widget paths.
 */
using System.Linq;
using DORBEDEX.Unity;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class NotificationTests
    {
        private static NotificationWidget[] Shown()
        {
            return Object.FindObjectOfType<NotificationsController>().GetComponentsInChildren<NotificationWidget>();
        }

        [Fact]
        public void NotificationsAreShownFollowedToTheirBuildingAndDismissed()
        {
            using GameHost game = new GameHost();
            string slot = "UI/Screens/Stats/Windows/Services/Lines/ServiceLine(Clone)/Workers/Slots/WorkSlot(Clone)";
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Toolbar/Services",
                "press UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)", "frames 2", "mouse-world 27 -356", "click", "click",
                "hold F11", "frames 2", "release F11", "press UI/HUD/Menu/Stats", "press UI/Screens/Stats/Tabs/Services", "press " + slot, "frames 2");
            // The second widget is still empty at this point.
            Assert.True(Shown()[1].IsEmpty);

            // The staffed restaurant loses its worker: the game raises "building closed"
            BuildingController restaurant = Game.BuildingService.Buildings.Last();
            // Pressing the same slot again takes the worker back off.
            game.Run("press " + slot, "frames 2");
            // The spawned worker raises a notification of its own in the next widget.
            Game.DemoGameplayControler.SpawnWorker();
            string widgets = "UI/HUD/Notifications/List/NotificationWidget(Clone)";
            game.Run("frames 2");

            string screen = game.Host.Screen();
            Assert.Contains(widgets + "[2]/Content/Text: \"" + LocalizationUtils.GetTranslation("NOTIF_BUILDING_CLOSED") + "\"", screen);
            Assert.Contains(widgets + "[3]/Content/Text: \"A volunteer worker has joined the resort\"", screen);
            // The closed-building notice has no Close button.
            Assert.DoesNotContain(widgets + "[2]/Content/Close", screen);

            game.Run("press " + widgets + "[2]/Content");
            OrbitalCameraController camera = (OrbitalCameraController)Interface.InterfaceService.CameraController;
            // Pressing the notice's content moves the orbital camera's target to the restaurant's
            // camera target.
            Assert.Equal(restaurant.BuildingRuntimeParameters.CameraTarget.Position, camera.Target);

            game.Run("press " + widgets + "[3]/Content/Close");
            NotificationWidget[] shown = Shown();
            Assert.False(shown[2].IsEmpty);
            Assert.True(shown[3].IsEmpty);
            // Closing empties the widget and resets its State to 0, while the other notice stays.
            Assert.Equal(0, shown[3].State);

            // The closed restaurant is destroyed: its notification goes with it
            restaurant.Destroy();
            game.Run("frames 2");
            Assert.True(Shown()[2].IsEmpty);
        }
    }
}
