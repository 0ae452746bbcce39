using Xunit;

namespace Snowtopia.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void AChapterPausesTheGameAndEndsWhenItsEntriesAreDone()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 10");

            Assert.Contains("UI/Screens/Tuto/Title: \"Welcome to Snowtopia\"", game.Host.Screen());
            float hours = Game.GameTimeHours.Time;
            game.Run("seconds 1");
            Assert.Equal(hours, Game.GameTimeHours.Time);

            game.Run("press UI/Screens/Tuto/Close", "hold W", "seconds 1", "release W");
            Assert.True(Game.GameTimeHours.Time > hours);
            Assert.Contains("Entries/EntryModel(Clone)[0]: toggle on", game.Host.Screen());
            Assert.False(Interface.TutoSystem.GetSaveState().IsCompleted);

            game.Run("press UI/HUD/Toolbar/Lifts");
            Assert.Contains("UI/Screens/Tuto/Lines/LineModel(Clone): \"Well done: the resort is yours.\"", game.Host.Screen());
            Assert.True(Interface.TutoSystem.GetSaveState().IsCompleted);
        }
    }
}
