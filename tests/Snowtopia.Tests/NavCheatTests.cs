/*
 * Checks the F8 cheat tool, which adds a navigation zone under the cursor, using the count of area
 * groups and position queries.
 */
using Xunit;

namespace Snowtopia.Tests
{
    public class NavCheatTests
    {
        [Fact]
        public void TheNavAreaCheatKeyPaintsAZoneUnderTheCursorThatAClickKeeps()
        {
            using GameHost game = Level.Start();
            int zones = Game.NavigationGeometryService.AreaGroups.Count;
            game.Run("mouse-world 0 -150", "key F8", "frames 2");
            Assert.Equal(zones + 1, Game.NavigationGeometryService.AreaGroups.Count);
            // (10, -150) is 10 m from the cursor and still inside the painted zone.
            Assert.True(Game.NavigationGeometryService.QueryPosition(new UnityEngine.Vector2(10, -150)) != null);

            // Clicked, the zone stays; the next one follows the cursor until the tool is cancelled
            game.Run("click", "mouse-world 60 -200", "frames 2", "click right", "frames 2");
            Assert.Equal(zones + 1, Game.NavigationGeometryService.AreaGroups.Count);
            // After the right click no zone is left at the second cursor position, and only the
            // clicked zone was added.
            Assert.Null(Game.NavigationGeometryService.QueryPosition(new UnityEngine.Vector2(60, -200)));
        }
    }
}
