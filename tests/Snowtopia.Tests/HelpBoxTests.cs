/*
 * Places a restaurant through the toolbar in a fresh game, then moves the pointer or hovers a UI
 * element. It checks which help box text the screen shows.
 */
using Xunit;

namespace Snowtopia.Tests
{
    public class HelpBoxTests
    {
        [Fact]
        public void AnEmptyWorkerSlotHoveredShowsNoHelpBoxWhileAWorkerIsFree()
        {
            using GameHost game = new GameHost();
            string slot = "UI/Screens/Stats/Windows/Services/Lines/ServiceLine(Clone)/Workers/Slots/WorkSlot(Clone)";
            string helpBox = "UI/HUD/HelpBoxes/NoFreeWorker/Text: \"No free worker";
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Toolbar/Services",
                "press UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)", "frames 2", "mouse-world 27 -356", "click", "click",
                "hold F11", "frames 2", "release F11", "press UI/HUD/Menu/Stats", "press UI/Screens/Stats/Tabs/Services", "frames 1", "hover " + slot);
            // With the restaurant placed and F11 held for two frames, hovering an empty work slot
            // on the stats Services tab shows no NoFreeWorker text.
            Assert.DoesNotContain(helpBox, game.Host.Screen());
        }

        [Fact]
        public void ABuildingUnderThePointerShowsItsHelpBoxThroughTheSelectionTool()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Toolbar/Services",
                "press UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)", "frames 2", "mouse-world 27 -356", "click", "click",
                "mouse-world 0 -200", "frames 2");
            string helpBox = "UI/HUD/HelpBoxes/SelectBuilding/Text: \"Click to select the building\"";
            // With the pointer away from the restaurant, the selection help box is absent.
            Assert.DoesNotContain(helpBox, game.Host.Screen());

            // Over the restaurant's site the selection tool shows the help box, and the box goes
            // once the pointer moves back away.
            game.Run("mouse-world 27 -356", "frames 2");
            Assert.Contains(helpBox, game.Host.Screen());
            game.Run("mouse-world 0 -200", "frames 2");
            Assert.DoesNotContain(helpBox, game.Host.Screen());
        }
    }
}
