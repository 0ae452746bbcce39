/*
 * Walks the in-game menu stack. The quit confirmation becomes the current menu, No returns to the
 * game menu, and Yes closes every menu and shows the thanks panel. The panel's subscribe form
 * gives feedback and writes the entered contact to a file before the game goes back to the main
 * menu.
 */
using System.IO;
using UI.Menu.Unity;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StackedMenusOpenGoBackAndCloseAllThenTheThanksPanelLeadsToTheMainMenu()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Menu/Menu", "press UI/GameMenus/Game/Quit");
            NavigableMenuComponent gameMenu = GameObject.Find("GameMenus").transform.Find("Game").GetComponent<NavigableMenuComponent>();
            // The confirmation is now the current menu, and the game menu under it reports itself
            // as closed.
            Assert.Equal("QuitConfirm", ((NavigableMenuComponent)Core.MenuController.CurrentMenu).name);
            Assert.False(gameMenu.IsOpened);

            game.Run("press UI/GameMenus/QuitConfirm/No");
            Assert.Same(gameMenu, Core.MenuController.CurrentMenu);
            Assert.Contains("UI/GameMenus/Game/Title: \"Menu\"", game.Host.Screen());
            Assert.DoesNotContain("UI/GameMenus/QuitConfirm", game.Host.Screen());

            game.Run("press UI/GameMenus/Game/Quit", "press UI/GameMenus/QuitConfirm/Yes");
            string screen = game.Host.Screen();
            Assert.Null(Core.MenuController.CurrentMenu);
            Assert.DoesNotContain("UI/GameMenus/Game/", screen);
            Assert.Contains("UI/GameMenus/Thanks/Title: \"Thanks for playing", screen);
            Assert.DoesNotContain("Feedback", screen);

            // The feedback of an empty address, then of one sent
            game.Run("press UI/GameMenus/Thanks/Subscribe");
            Assert.Contains("UI/GameMenus/Thanks/EmptyFeedback/Text: \"Please enter your e-mail address\"", game.Host.Screen());
            // The field is pressed first so the typed text goes into it.
            game.Run("press UI/GameMenus/Thanks/Email", "type skier@example.com", "press UI/GameMenus/Thanks/Subscribe");
            screen = game.Host.Screen();
            Assert.DoesNotContain("EmptyFeedback", screen);
            Assert.Contains("UI/GameMenus/Thanks/ValidationFeedback/Text: \"Thank you! We will keep you posted\"", screen);

            game.Run("press UI/GameMenus/Thanks/Quit", "seconds 5");
            // The file holds the typed text followed by a semicolon; Trim drops the surrounding
            // whitespace and line ends.
            Assert.Equal("skier@example.com;", File.ReadAllText(Path.Combine(game.DataPath, "event_contact.csv")).Trim());
            Assert.Contains("Canvas/MainMenu/Play: button", game.Host.Screen());
        }
    }
}
