/*
 * Drives a new game through the first tutorial chapter with scripted input and checks the screen
 * dump: the entries panel appears only after some seconds of play, moving with W ticks one entry,
 * pressing the Lifts button completes the chapter, and its conclusion screen freezes game time
 * until Close is pressed.
 */
using Xunit;

namespace Snowtopia.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void AChapterListsItsEntriesAndItsConclusionPausesTheGameUntilClosed()
        {
            using GameHost game = new GameHost();
            // After 2.5 seconds the HUD is up but the tutorial entries are not; 7.5 more seconds
            // (10 in all) bring them.
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 2.5");
            Assert.Contains("UI/HUD/Toolbar/Lifts", game.Host.Screen());
            Assert.DoesNotContain("UI/HUD/TutoEntries", game.Host.Screen());

            game.Run("seconds 7.5");

            Assert.Contains("UI/HUD/TutoEntries/Content/Title: \"Welcome to Snowtopia\"", game.Host.Screen());
            // Holding W for one second ticks only the first entry, so the chapter stays
            // incomplete.
            game.Run("hold W", "seconds 1", "release W");
            Assert.Contains("Entries/EntryModel(Clone)[0]: toggle on", game.Host.Screen());
            Assert.Contains("Entries/EntryModel(Clone)[1]: toggle off", game.Host.Screen());
            Assert.False(Interface.TutoSystem.GetSaveState().IsCompleted);

            game.Run("press UI/HUD/Toolbar/Lifts");
            Assert.Contains("UI/Screens/Tuto/Lines/LineModel(Clone): \"Well done", game.Host.Screen());
            Assert.True(Interface.TutoSystem.GetSaveState().IsCompleted);
            // Game time is sampled here; one second later it must not have moved while the
            // conclusion screen is open.
            float hours = Game.GameTimeHours.Time;
            game.Run("seconds 1");
            Assert.Equal(hours, Game.GameTimeHours.Time);

            // Closing the screen lets the clock run again, so one second later it is past the
            // sample.
            game.Run("press UI/Screens/Tuto/Close", "seconds 1");
            Assert.True(Game.GameTimeHours.Time > hours);
            Assert.DoesNotContain("UI/Screens/Tuto", game.Host.Screen());
        }
    }
}
