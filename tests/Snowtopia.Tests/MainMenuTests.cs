/*
 * Drives the main menu and its load screen through the test host. It checks which screen elements
 * are drawn after each press, and what the load screen does with save files written straight into
 * the save folder.
 */
using System;
using System.IO;
using Xunit;

namespace Snowtopia.Tests
{
    public class MainMenuTests
    {
        [Fact]
        public void SubScreensOpenOverTheMainMenuBackReturnsToItAndQuitEndsTheProgram()
        {
            using GameHost game = new GameHost();
            game.Run("frames 5", "press Canvas/MainMenu/Settings");

            // None of the main menu's elements remain in the screen dump once settings is open.
            Assert.DoesNotContain("Canvas/MainMenu/", game.Host.Screen());
            game.Run("press Canvas/Settings/Back", "press Canvas/MainMenu/Load");
            Assert.DoesNotContain("Canvas/Settings/", game.Host.Screen());
            // With no save files present, the Load button starts disabled.
            Assert.Contains("Canvas/Load/Load: button disabled", game.Host.Screen());

            game.Run("press Canvas/Load/Back");
            Assert.Contains("Canvas/MainMenu/Play: button", game.Host.Screen());
            Assert.DoesNotContain("Canvas/Load/", game.Host.Screen());

            game.Run("press Canvas/MainMenu/Quit");
            Assert.True(game.Host.Quitted);
        }

        [Fact]
        public void LoadScreenListsTheSavesWithTheirAutosavesAndDeletesOneOnConfirmation()
        {
            using GameHost game = new GameHost();
            // The save is dated one hour back. The autosave reuses its Id and is flagged as
            // autosaved, and the screen lists it inside the same slot.
            MetaData.V1 save = new MetaData.V1 { Name = "Alpine", VisitorCount = 12, DateTime = DateTime.Now.AddHours(-1) };
            MetaData.V1 autoSave = new MetaData.V1 { Name = "Alpine", Id = save.Id, IsAutoSaved = true };
            // Each file holds a metadata block and an empty game-data block, at a path made from
            // its date.
            SaveFileIo.WriteFile(SaveFileIo.CreateSavePath(save.DateTime), new SaveDataBlock(save), new SaveDataBlock(new SaveData.V1()));
            SaveFileIo.WriteFile(SaveFileIo.CreateSavePath(autoSave.DateTime), new SaveDataBlock(autoSave), new SaveDataBlock(new SaveData.V1()));
            string slot = "Canvas/Load/Slots/SavedGameSlot(Clone)";
            game.Run("frames 5", "press Canvas/MainMenu/Load", "press " + slot + "/AutoSaves/AutoSaveModel(Clone)");

            string screen = game.Host.Screen();
            Assert.Contains(slot + "/Visitors: \"12 skiers\"", screen);
            // Pressing the autosave selects it and not the slot.
            Assert.Contains(slot + "/AutoSaves/AutoSaveModel(Clone)/Selected", screen);
            Assert.DoesNotContain(slot + "/Selected", screen);
            Assert.DoesNotContain("Canvas/Load/Delete: button disabled", screen);

            // Pressing the slot selects the save itself; answering No keeps both files.
            game.Run("press " + slot, "press Canvas/Load/Delete", "press Canvas/ConfirmationPopIn(Clone)/No");
            Assert.Equal(2, Directory.GetFiles(SaveFileIo.FolderPath).Length);

            game.Run("press Canvas/Load/Delete");
            Assert.Contains("Canvas/ConfirmationPopIn(Clone)/Body: \"Delete the game Alpine and its autosaves?\"", game.Host.Screen());
            game.Run("press Canvas/ConfirmationPopIn(Clone)/Yes");

            // Confirming deletes the save and its autosave together, which empties the folder and
            // disables Delete again.
            Assert.Empty(Directory.GetFiles(SaveFileIo.FolderPath));
            Assert.DoesNotContain(slot, game.Host.Screen());
            Assert.Contains("Canvas/Load/Delete: button disabled", game.Host.Screen());
        }
    }
}
