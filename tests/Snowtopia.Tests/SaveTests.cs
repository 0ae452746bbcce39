/*
 * Tests for saving, overwriting, deleting, loading, quick loading and autosaving. Each test runs a
 * GameHost through text commands. `NewGame` and `SaveAs` supply command sequences, and the test
 * drives the save screen by the paths of its objects. The results are checked on disk in
 * `SaveFileIo.FolderPath` and in the static `Game` and `Core` state. `SaveFiles().Single()` makes
 * each test depend on the folder holding exactly one file at that moment.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

namespace Snowtopia.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Path of a save slot on the save screen; assertions append child names such as "/Name",
        /// and `DoesNotContain(Slot)` checks that the slot is gone.
        /// </summary>
        private const string Slot = "UI/Screens/Save/Slots/SavedGameSlot(Clone)";

        /// <summary>
        /// Waits 10 frames, presses Play on the main menu, then lets 5 seconds run so a level is
        /// live before any save command.
        /// </summary>
        private static readonly string[] NewGame = { "frames 10", "press Canvas/MainMenu/Play", "seconds 5" };

        /// <summary>
        /// The name field is pressed before "type", so the typed text goes into it; "Yes" then
        /// confirms the save under that name.
        /// </summary>
        private static string[] SaveAs(string name)
        {
            return new[] { "press UI/Screens/Save/New", "press UI/Screens/Save/Save", "press UI/SaveNamePopIn(Clone)/Name", "type " + name, "press UI/SaveNamePopIn(Clone)/Yes" };
        }

        /// <summary>
        /// Returns every file in the folder with no extension filter, so a stray file would make
        /// the callers' `Single()` throw.
        /// </summary>
        private static string[] SaveFiles()
        {
            return Directory.GetFiles(SaveFileIo.FolderPath);
        }

        /// <summary>
        /// Joins each building as "ID:State" in the service's order, so two strings are equal only
        /// if the same buildings have the same states in the same order.
        /// </summary>
        private static string Buildings()
        {
            return string.Join(",", Game.BuildingService.Buildings.Select(b => b.Descriptor.ID + ":" + b.State));
        }

        [Fact]
        public void SaveScreenWritesTheGameUnderTheTypedNameAndListsIt()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            game.Run("press UI/HUD/Menu/Save");
            game.Run(SaveAs("My resort"));

            // The typed name must appear on the slot that the save screen lists.
            Assert.Contains(Slot + "/Name: \"My resort\"", game.Host.Screen());
            SaveFileHandle save = SaveFileIo.GetAllSaveFiles().Single();
            Assert.Equal("My resort", save.MetaData.Name);
            Assert.False(save.MetaData.IsAutoSaved);
            // The manual save carries the running session's Guid as its Id.
            Assert.Equal(Game.GameplaySession.SessionGuid, save.MetaData.Id);
            SaveData.V1 data = SaveFileIo.ReadSaveData(save.Path).As<SaveData.V1>();
            Assert.Equal(Game.BuildingService.Buildings.Count, data.Buildings.Length);
            // The live worker count is checked against the controller's `WorkerUnlockCount` in the
            // saved V1 state.
            Assert.Equal(Game.WorkerPool.WorkersCount, data.GameplaySaveState.As<GameplaySaveState.V1>().Controller.WorkerUnlockCount);
        }

        [Fact]
        public void SavingUnderAnExistingNameOverwritesItOnConfirmationAndDeleteRemovesIt()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            game.Run("press UI/HUD/Menu/Save");
            game.Run(SaveAs("My resort"));
            // The path is kept so the overwrite can be shown to reuse the same file.
            string path = SaveFiles().Single();
            float savedHours = SaveFileIo.ReadSaveData(path).As<SaveData.V1>().GameplaySaveState.As<GameplaySaveState.V1>().GameTimeHours;

            // Ten more seconds raise the game time; pressing the slot and then Save reuses its
            // name, which triggers the overwrite confirmation instead of a new file.
            game.Run("seconds 10", "press " + Slot, "press UI/Screens/Save/Save", "press UI/SaveNamePopIn(Clone)/Yes");
            Assert.Contains("UI/ConfirmationPopIn(Clone)/Body: \"Overwrite the game My resort?\"", game.Host.Screen());
            game.Run("press UI/ConfirmationPopIn(Clone)/Yes");

            // Same single path after confirming, so the save was rewritten in place.
            Assert.Equal(path, SaveFiles().Single());
            // A later `GameTimeHours` than the first save proves the file holds the new content.
            Assert.True(SaveFileIo.ReadSaveData(path).As<SaveData.V1>().GameplaySaveState.As<GameplaySaveState.V1>().GameTimeHours > savedHours);

            game.Run("press " + Slot, "press UI/Screens/Save/Delete", "press UI/ConfirmationPopIn(Clone)/Yes");
            Assert.Empty(SaveFiles());
            Assert.DoesNotContain(Slot, game.Host.Screen());
        }

        [Fact]
        public void LoadFromTheMainMenuRestoresTheSavedLevel()
        {
            // Declared outside the first using block so the values outlive the first host's
            // disposal.
            string save;
            Guid session;
            string buildings;
            int workers;
            float hours;
            using (GameHost first = new GameHost())
            {
                first.Run(NewGame);
                // After 20 seconds F5 writes the save, whose text is copied for the second host.
                first.Run("seconds 20", "key F5");
                save = File.ReadAllText(SaveFiles().Single());
                session = Game.GameplaySession.SessionGuid;
                buildings = Buildings();
                workers = Game.WorkerPool.WorkersCount;
                hours = Game.GameTimeHours.Time;
            }

            using GameHost game = new GameHost();
            // `CreateDirectory` does nothing if the folder exists; the captured text is then
            // written as "1.save" so the load screen has a slot to list.
            Directory.CreateDirectory(SaveFileIo.FolderPath);
            File.WriteAllText(Path.Combine(SaveFileIo.FolderPath, "1.save"), save);
            game.Run("frames 10", "press Canvas/MainMenu/Load", "press Canvas/Load/Slots/SavedGameSlot(Clone)", "press Canvas/Load/Load", "seconds 5");

            Assert.Equal("Demo", SceneManager.GetActiveScene().name);
            Assert.False(Core.SaveManager.FlagLoadPending);
            Assert.Equal(session, Game.GameplaySession.SessionGuid);
            Assert.Equal(buildings, Buildings());
            Assert.Equal(workers, Game.WorkerPool.WorkersCount);
            // Time must be at least the saved value and at most 0.1 more, which leaves room for
            // the 5 seconds run after the load.
            Assert.InRange(Game.GameTimeHours.Time, hours, hours + 0.1f);
            Assert.Contains("Load finish from", game.Output.ToString());
        }

        [Fact]
        public void QuickLoadReloadsTheLevelFromTheQuickSave()
        {
            using GameHost game = new GameHost();
            game.Run(NewGame);
            game.Run("key F5");
            float hours = Game.GameTimeHours.Time;
            // The reference is kept to show that quick load keeps the same `SaveManager` instance.
            SaveManager saveManager = Core.SaveManager;
            // Thirty seconds pass between F5 and F9, so the time check below only holds if F9
            // restored the quick save.
            game.Run("seconds 30", "key F9", "seconds 3");

            Assert.EndsWith("QuickSave.save", SaveFiles().Single());
            Assert.InRange(Game.GameTimeHours.Time, hours, hours + 0.05f);
            Assert.Same(saveManager, Core.SaveManager);
            // Exactly two scenes stay loaded after the reload, "Demo" then "UI".
            Assert.Equal(new[] { "Demo", "UI" }, Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
        }

        [Fact]
        public void AutosaveRewritesOneAutosaveOfTheSessionAtTheConfiguredFrequency()
        {
            using GameHost game = new GameHost("{ \"GeneralSettingsData\": { \"CurrentLanguage\": { \"Code\": \"en\" }, \"AutoSaveFrequency\": 0.0001 } }");
            game.Run(NewGame);
            game.Run("seconds 5");

            SaveFileHandle autosave = SaveFileIo.GetAllSaveFiles().Single();
            Assert.True(autosave.MetaData.IsAutoSaved);
            Assert.Equal(Game.GameplaySession.SessionGuid, autosave.MetaData.Id);
            game.Run("seconds 5");
            // Still a single file but with a later DateTime, so the next autosave rewrote it
            // rather than adding one.
            Assert.True(SaveFileIo.GetAllSaveFiles().Single().MetaData.DateTime > autosave.MetaData.DateTime);
        }
    }
}
