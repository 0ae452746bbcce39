/*
 * Boots the game for 30 frames and checks the core services, the startup log line, the main menu's
 * Play button and that a user config file was written under the host's data path.
 */
using System.IO;
using Xunit;

namespace Snowtopia.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootReachesTheMainMenuWithCoreServicesUp()
        {
            using GameHost game = new GameHost();
            game.Run("frames 30");

            Assert.NotNull(Core.SaveManager);
            Assert.NotNull(Core.GameSettings);
            Assert.NotNull(Core.InputManager);
            Assert.NotNull(Game.AudioQueriesService);
            Assert.NotNull(Interface.UIService);
            Assert.Contains("Snowtopia: ", game.Output.ToString());
            string screen = game.Host.Screen();
            Assert.Contains("Canvas/MainMenu/Play: button", screen);
            Assert.True(File.Exists(Path.Combine(game.DataPath, "Config", "user_config.json")));
        }
    }
}
