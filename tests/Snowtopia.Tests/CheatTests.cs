/*
 * Plays a seeded game through GameHost's UI commands, opens the cheat panel with F12, and checks
 * that the game speed, workforce, visitor unlock and spawn cheats each change their part of the
 * game state. It then sets the speed back to 1 and closes the panel.
 */
using Xunit;

namespace Snowtopia.Tests
{
    public class CheatTests
    {
        [Fact]
        public void TheCheatKeyOpensThePanelWhoseCheatsChangeTheGame()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "key F12");
            Assert.Contains("UI/Screens/Cheat/Title: \"Cheats\"", game.Host.Screen());
            // These baselines are read before the cheats, so the asserts below compare against
            // them instead of fixed counts.
            float hours = Game.GameTimeHours.Time;
            int workers = Game.WorkerPool.Workers.Count;
            string spawner = "UI/Screens/Cheat/Snowfronts/Snowfront(Clone)/Profiles/SpawnProfile(Clone)";

            game.Run("press UI/Screens/Cheat/GameSpeed", "type 3", "press UI/Screens/Cheat/SetGameSpeed",
                "press UI/Screens/Cheat/Workforce", "type 2", "press UI/Screens/Cheat/CreateWorkforce",
                "press UI/Screens/Cheat/UnlockVisitors", "press " + spawner + "[1]/Count", "type 2", "press " + spawner + "[1]/Spawn");
            Assert.Equal(hours, Game.GameTimeHours.Time);
            Assert.Equal(3f, ScreenCheatController.CheatGameSpeed);
            Assert.Equal(workers + 2, Game.WorkerPool.Workers.Count);
            // UnlockVisitors leaves three profile controllers. The Count of 2 typed for the second
            // spawn profile ([1]) gives that profile two visitors.
            Assert.Equal(3, Game.DemoGameplayControler.ProfilControllers.Count);
            Assert.Equal(2, Game.DemoGameplayControler.ProfilControllers[1].Visitors.Count);

            // The game speed is static: back to 1 for the next games
            game.Run("press UI/Screens/Cheat/GameSpeed", "type 1", "press UI/Screens/Cheat/SetGameSpeed", "key F12", "seconds 1");
            Assert.DoesNotContain("UI/Screens/Cheat", game.Host.Screen());
            Assert.True(Game.GameTimeHours.Time > hours);
        }
    }
}
