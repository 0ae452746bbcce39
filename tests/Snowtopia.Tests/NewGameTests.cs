/*
 * Starts a game from the main menu and checks the demo scene, the core services, the running game
 * clock and the HUD, with no exception text in the host output.
 */
using UnityEngine.SceneManagement;
using Xunit;

namespace Snowtopia.Tests
{
    public class NewGameTests
    {
        [Fact]
        public void PlayLoadsTheDemoLevelAndItsClockRuns()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5");

            Assert.Equal("Demo", SceneManager.GetActiveScene().name);
            Assert.NotNull(Game.BuildingService);
            Assert.NotNull(Game.AgentSimulation);
            Assert.NotNull(Interface.InterfaceService);
            // The clock is sampled here and must have advanced after five more seconds.
            float hours = Game.GameTimeHours.Time;
            game.Run("seconds 5");
            Assert.True(Game.GameTimeHours.Time > hours);
            Assert.Contains("UI/HUD/Toolbar/Slopes: button", game.Host.Screen());
            Assert.DoesNotContain("Exception", game.Output.ToString());
        }
    }
}
