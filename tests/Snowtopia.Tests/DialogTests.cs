using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class DialogTests
    {
        private static GameHost NewGame()
        {
            GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
            return game;
        }

        [Fact]
        public void AConfirmationDeclinedKeepsTheSave()
        {
            using GameHost game = NewGame();
            game.Run("press UI/HUD/Menu/Save", "press UI/Screens/Save/New", "press UI/Screens/Save/Save", "press UI/SaveNamePopIn(Clone)/Name",
                "type My resort", "press UI/SaveNamePopIn(Clone)/Yes", "press UI/Screens/Save/Slots/SavedGameSlot(Clone)", "press UI/Screens/Save/Delete");
            Assert.Contains("UI/ConfirmationPopIn(Clone)/Body: \"Delete the game My resort and its autosaves?\"", game.Host.Screen());

            game.Run("press UI/ConfirmationPopIn(Clone)/No");
            string screen = game.Host.Screen();
            Assert.DoesNotContain("UI/ConfirmationPopIn(Clone)", screen);
            Assert.Contains("UI/Screens/Save/Slots/SavedGameSlot(Clone)/Name: \"My resort\"", screen);
        }

        [Fact]
        public void ASelectionListAnswersTheIndexOfTheLinePicked()
        {
            using GameHost game = NewGame();
            int picked = -1;
            SelectionListPopInController model = Resources.Load<SelectionListPopInController>("UI/Menus/SelectionListPopIn");
            Interface.UIService.Show(model).Inflate("Pick a slope", i => { picked = i; Interface.UIService.Back(); }, new List<string> { "Green", "Blue", "Red" });
            game.Run("frames 1");
            string lines = "UI/SelectionListPopIn(Clone)/Lines/SelectionListPopInLine(Clone)";
            Assert.Contains("UI/SelectionListPopIn(Clone)/Title: \"Pick a slope\"", game.Host.Screen());
            Assert.Contains(lines + "[2]/Text: \"Red\"", game.Host.Screen());

            game.Run("press " + lines + "[1]");
            Assert.Equal(1, picked);
            Assert.DoesNotContain("UI/SelectionListPopIn(Clone)", game.Host.Screen());
        }

        [Fact]
        public void AnActionPopupValidatesThenClosesItself()
        {
            using GameHost game = NewGame();
            List<string> events = new List<string>();
            IActionPopup popup = PopupHelper.ActionPopup(new Vector3(10f, 20f, 0f));
            popup.SetTitle("Research");
            popup.SetContent("Start the research?");
            popup.OnValidate += () => events.Add("validate");
            popup.OnClose += () => events.Add("close");
            game.Run("frames 1");
            Assert.Contains("Action(Clone)/Content: \"Start the research?\"", game.Host.Screen());

            game.Run("press Action(Clone)/Validate");
            Assert.Equal(new[] { "validate", "close" }, events);
            Assert.DoesNotContain("Action(Clone)", game.Host.Screen());
        }
    }
}
