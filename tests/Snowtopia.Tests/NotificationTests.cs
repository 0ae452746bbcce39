using DORBEDEX.Unity;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void NotificationsAreShownFollowedToTheirBuildingAndDismissed()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
            BuildingController skiCenter = Game.BuildingService.Buildings[0];
            Interface.NotificationSystem.NotifierBuildingClosed.RegisterNotifier(skiCenter.Guid, ((BaseBuildingScript)skiCenter.Script).m_ActionZoom);
            Game.DemoGameplayControler.SpawnWorker();
            string widgets = "UI/HUD/Notifications/List/NotificationWidget(Clone)";
            game.Run("frames 2");

            string screen = game.Host.Screen();
            Assert.Contains(widgets + "[1]/Content/Text: \"" + LocalizationUtils.GetTranslation("NOTIF_BUILDING_CLOSED") + "\"", screen);
            Assert.Contains(widgets + "[2]/Content/Text: \"A volunteer worker has joined the resort\"", screen);
            Assert.DoesNotContain(widgets + "[1]/Content/Close", screen);

            game.Run("press " + widgets + "[1]/Content");
            OrbitalCameraController camera = (OrbitalCameraController)Interface.InterfaceService.CameraController;
            Assert.Equal(skiCenter.BuildingRuntimeParameters.CameraTarget.Position, camera.Target);

            game.Run("press " + widgets + "[2]/Content/Close");
            NotificationWidget[] shown = Object.FindObjectOfType<NotificationsController>().GetComponentsInChildren<NotificationWidget>();
            Assert.False(shown[1].IsEmpty);
            Assert.True(shown[2].IsEmpty);
            Assert.Equal(0, shown[2].State);
        }
    }
}
