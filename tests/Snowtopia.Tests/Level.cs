using Xunit;

namespace Snowtopia.Tests
{
    // Starts a new game from the main menu, as Player/commands/newgame.txt does, up to the level's running modules.
    public static class Level
    {
        public static GameHost Start()
        {
            GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 4");
            // Fails here if the interface module has not started within four seconds, before any
            // caller presses HUD paths.
            Assert.Contains("Start module InterfaceModule", game.Output.ToString());
            return game;
        }
    }
}
