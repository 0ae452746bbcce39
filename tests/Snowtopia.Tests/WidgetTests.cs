/*
 * Runs one scripted session checking three UI behaviours: the main menu shows its version label,
 * the tutorial panel's fold button hides and restores its content, and the help box for lack of
 * free workers follows the pointer and hides when the pointer leaves. The third part builds three
 * maintenance buildings with the tool, pressing the Maintenance toolbar twice between them, then
 * staffs two lines from the stats screen so the third has no worker to take.
 */
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class WidgetTests
    {
        [Fact]
        public void TheVersionIsShownAPanelFoldsAndAHelpBoxFollowsThePointer()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10");
            Assert.Contains("Canvas/MainMenu/Version: \"v.0.1.0\"", game.Host.Screen());

            // Ten seconds into play the tutorial panel is shown, so its fold button can be
            // pressed.
            game.Run("press Canvas/MainMenu/Play", "seconds 10", "press UI/HUD/TutoEntries/Fold");
            Assert.DoesNotContain("UI/HUD/TutoEntries/Content", game.Host.Screen());
            game.Run("press UI/HUD/TutoEntries/Fold");
            Assert.Contains("UI/HUD/TutoEntries/Content/Title: \"Welcome to Snowtopia\"", game.Host.Screen());

            // A constructor lodge and a snowgroomer garage staffed take the four workers: the lab's empty slot under the pointer shows the help box
            string lines = "UI/Screens/Maintenances/Lines/StatsMaintenanceLine(Clone)";
            game.Run("press UI/HUD/Toolbar/Maintenance", "press UI/Panels/MaintenancePanel/Lines/Line widget/BuildingToolbarMaintenanceItem(Clone)[0]", "frames 2",
                "mouse-world 0 -343", "click", "click", "press UI/HUD/Toolbar/Maintenance", "press UI/HUD/Toolbar/Maintenance",
                "press UI/Panels/MaintenancePanel/Lines/Line widget/BuildingToolbarMaintenanceItem(Clone)[1]", "frames 2", "mouse-world 27 -356", "click", "click",
                "press UI/HUD/Toolbar/Maintenance", "press UI/HUD/Toolbar/Maintenance", "press UI/Panels/MaintenancePanel/Lines/Line widget/BuildingToolbarMaintenanceItem(Clone)[2]",
                "frames 2", "mouse-world -27 -356", "click", "click", "hold F11", "frames 2", "release F11", "press UI/HUD/Stats/Maintenances",
                "press " + lines + "[0]/Workers/Slots/WorkSlot(Clone)[1]", "press " + lines + "[1]/Workers/Slots/WorkSlot(Clone)[1]",
                "hover " + lines + "[2]/Workers/Slots/WorkSlot(Clone)[0]", "mouse 300 200");
            // The help box is found by its path under the UI root.
            RectTransform box = GameObject.Find("UI").transform.Find("HUD/HelpBoxes/NoFreeWorker").GetComponent<RectTransform>();
            Assert.True(box.gameObject.activeInHierarchy);
            // anchoredPosition is the pointer (300, 200) minus the anchor's point on a 1920×1080
            // screen: with anchorMin (0.5, 0.5) that gives (300 − 960, 200 − 540) = (−660, −340).
            Assert.Equal(new Vector2(300f, 200f) - Vector2.Scale(new Vector2(1920f, 1080f), box.anchorMin), box.anchoredPosition);
            // Hovering the close button moves the pointer off the slot, which hides the box.
            game.Run("hover UI/Screens/Maintenances/Close");
            Assert.False(box.gameObject.activeInHierarchy);
        }
    }
}
