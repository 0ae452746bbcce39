/*
 * Places a restaurant and follows the signs above it. First comes the construction sign, then
 * after holding F11 the "No workers" and "Closed" signs side by side. Last, a worker slot is
 * pressed on the stats screen, after which no sign is left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class SignTests
    {
        [Fact]
        public void ABuildingShowsItsStatusSignsSideBySideWhileTheStatusLasts()
        {
            using GameHost game = new GameHost();
            // Opens the services panel, picks its item, moves the mouse to a world point and
            // clicks twice to place the restaurant.
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Toolbar/Services",
                "press UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)", "frames 2", "mouse-world 27 -356", "click", "click", "frames 2");
            string signs = "Runtime Objects/Buildings/Restaurant/Restaurant/Signs/";
            Assert.Contains(signs + "SignBuilding(Clone)/Label: \"Under construction\"", game.Host.Screen());

            // F11 is held for two frames and then released; afterwards the construction sign is
            // gone.
            game.Run("hold F11", "frames 2", "release F11", "frames 2");
            string screen = game.Host.Screen();
            Assert.DoesNotContain(signs + "SignBuilding(Clone)", screen);
            Assert.Contains(signs + "SignNoWorkers(Clone)/Label: \"No workers\"", screen);
            Assert.Contains(signs + "SignClosed(Clone)/Label: \"Closed\"", screen);
            // Only the active `SignWidget`s whose parent is named "Signs" are counted.
            SignWidget[] shown = Object.FindObjectsOfType<SignWidget>().Where(s => s.transform.parent.name == "Signs" && s.gameObject.activeSelf).ToArray();
            // The higher priority on the left
            Assert.Equal(2, shown.Length);
            // Ordering by descending Priority must give the same sequence as ordering by local x.
            Assert.Equal(shown.OrderByDescending(s => s.Priority), shown.OrderBy(s => s.transform.localPosition.x));

            // A worker slot is pressed on the Services tab of the stats screen; two seconds later
            // nothing remains under the signs path.
            game.Run("press UI/HUD/Menu/Stats", "press UI/Screens/Stats/Tabs/Services", "frames 1",
                "press UI/Screens/Stats/Windows/Services/Lines/ServiceLine(Clone)/Workers/Slots/WorkSlot(Clone)", "seconds 2");
            Assert.DoesNotContain(signs, game.Host.Screen());
        }
    }
}
