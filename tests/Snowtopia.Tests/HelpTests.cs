/*
 * Opens the help screen in a fresh game and checks its first chapter's pages, the Next button, a
 * switch to another chapter and closing. All checks read the screen text.
 */
using Xunit;

namespace Snowtopia.Tests
{
    public class HelpTests
    {
        [Fact]
        public void TheHelpShowsItsChaptersAndTurnsTheirPages()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Menu/Help");
            string chapter = "UI/Screens/Help/Chapter/";
            string screen = game.Host.Screen();
            Assert.Contains("Chapters/ChapterButton(Clone)[1]/Text: \"Your resort\"", screen);
            Assert.Contains(chapter + "Title: \"The camera\"", screen);
            Assert.Contains(chapter + "Pages/Page(Clone)[0]/Contents/TextModel(Clone): \"Move the camera", screen);
            // Only one page of a chapter shows at a time: page 1 is absent while page 0 shows.
            // Previous is disabled on the first page.
            Assert.DoesNotContain(chapter + "Pages/Page(Clone)[1]/", screen);
            Assert.Contains(chapter + "Previous: button disabled", screen);

            game.Run("press " + chapter + "Next");
            screen = game.Host.Screen();
            Assert.Contains(chapter + "Pages/Page(Clone)[1]/Contents/TextModel(Clone): \"Zoom with", screen);
            Assert.DoesNotContain(chapter + "Pages/Page(Clone)[0]/", screen);
            // Next is disabled once page 1 shows and page 0 is gone, marking page 1 as this
            // chapter's last.
            Assert.Contains(chapter + "Next: button disabled", screen);

            game.Run("press UI/Screens/Help/Chapters/ChapterButton(Clone)[1]");
            screen = game.Host.Screen();
            Assert.Contains(chapter + "Title: \"Your resort\"", screen);
            Assert.Contains(chapter + "Pages/Page(Clone)[0]/Contents/TextModel(Clone)[1]: \"Lifts bring", screen);
            // Switching chapters opens the new chapter at page 0, and the Puce for page 0 is the
            // disabled one.
            Assert.Contains(chapter + "Puces/Puce(Clone)[0]: button disabled", screen);

            game.Run("press UI/Screens/Help/Close");
            Assert.DoesNotContain("UI/Screens/Help", game.Host.Screen());
        }
    }
}
