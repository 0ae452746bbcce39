/*
 * Saves a game under a typed name from the save screen, then declines the overwrite and delete
 * confirmations. It checks that the file's text and the slot's name are left as they were.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Snowtopia.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Each GameHost has its own data folder under the temp path, so the game started here sees
        /// no earlier saves.
        /// </summary>
        private static GameHost NewGame()
        {
            GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
            return game;
        }

        // The save screen's two confirmations (overwrite, delete), declined: the save stays as it was
        [Fact]
        public void ConfirmationsDeclinedKeepTheSave()
        {
            using GameHost game = NewGame();
            game.Run("press UI/HUD/Menu/Save", "press UI/Screens/Save/New", "press UI/Screens/Save/Save", "press UI/SaveNamePopIn(Clone)/Name",
                "type My resort", "press UI/SaveNamePopIn(Clone)/Yes", "press UI/Screens/Save/Slots/SavedGameSlot(Clone)");
            // Single holds because the data folder started empty, so the one file is the save just
            // made.
            string path = SaveFileIo.GetAllSaveFiles().Single().Path;
            string saved = File.ReadAllText(path);

            // Saving again under the selected slot's name raises the overwrite confirmation, which
            // names the save in its body.
            game.Run("seconds 10", "press UI/Screens/Save/Save", "press UI/SaveNamePopIn(Clone)/Yes");
            Assert.Contains("UI/ConfirmationPopIn(Clone)/Body: \"Overwrite the game My resort?\"", game.Host.Screen());
            game.Run("press UI/ConfirmationPopIn(Clone)/No");
            Assert.Equal(saved, File.ReadAllText(path));

            game.Run("press UI/Screens/Save/Delete");
            Assert.Contains("UI/ConfirmationPopIn(Clone)/Body: \"Delete the game My resort and its autosaves?\"", game.Host.Screen());
            game.Run("press UI/ConfirmationPopIn(Clone)/No");
            string screen = game.Host.Screen();
            Assert.DoesNotContain("UI/ConfirmationPopIn(Clone)", screen);
            Assert.Contains("UI/Screens/Save/Slots/SavedGameSlot(Clone)/Name: \"My resort\"", screen);
        }
    }
}
