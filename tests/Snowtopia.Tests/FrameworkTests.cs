using System.Linq;
using DORBEDEX.Unity.Framework;
using UnityEngine.SceneManagement;
using Xunit;

namespace Snowtopia.Tests
{
    public class FrameworkTests
    {
        // The menu's modules end, the level's start in their configured order, and CoreModule runs on with its state.
        [Fact]
        public void ChangingToTheLevelKeepsCoreAndStartsTheLevelModulesInOrder()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10");
            // Taken at the menu, so that the level can be shown to keep the same instance.
            GameSettings settings = Core.GameSettings;

            game.Run("press Canvas/MainMenu/Play", "seconds 4");

            string[] level = { "CoreModule", "WorldModule", "GameRuntimeModule", "DemoGameplayModule", "InterfaceModule" };
            Assert.Equal(level, Framework.SceneController.Modules.Select(m => m.GetType().Name));
            // The last word of each "Start module" log line, in the order of the log.
            string[] started = game.Output.ToString().Split('\n').Where(l => l.Contains("Start module ")).Select(l => l.Trim().Split(' ').Last()).ToArray();
            // CoreModule starts only once, with the menu. The level then starts every one of its
            // modules except CoreModule.
            Assert.Equal(new[] { "CoreModule", "MainMenuModule" }.Concat(level.Skip(1)), started);
            Assert.Same(settings, Core.GameSettings);
            Assert.False(SceneManager.GetSceneByName("MainMenu").isLoaded);
        }

        // A second game in the same run starts as fresh as the first: the in-game music stops with the level, the
        // holders the level's modules fill start empty again, and what the level raises as it starts (a profile
        // unlocked, the construction sites a load restores) is notified in the new HUD.
        [Fact]
        public void QuittingToTheMenuThenPlayingAndLoadingAgainStartsEachGameFresh()
        {
            using GameHost game = new GameHost();
            // F5 saves the game with its restaurant site before quitting. The second game loads
            // that save with F9 below.
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Toolbar/Services",
                "press UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)", "frames 2",
                "mouse-world 27 -356", "click", "click", "seconds 1", "key F5", "press UI/HUD/Menu/Menu",
                "press UI/GameMenus/Game/Quit", "press UI/GameMenus/QuitConfirm/Yes", "press UI/GameMenus/Thanks/Quit", "seconds 5");
            // After quitting, only the menu's music plays, not the in-game music.
            string[] playing = game.Host.Screen().Split('\n').Where(l => l.StartsWith("audio ") && l.Contains(": playing")).ToArray();
            Assert.Contains(playing, l => l.StartsWith("audio event:/Music/Music:"));
            Assert.DoesNotContain(playing, l => l.StartsWith("audio event:/Music/InGameMusic:"));
            // The level's holder is null again once the level has ended.
            Assert.Null(Game.BuildingService);

            game.Run("press Canvas/MainMenu/Play", "seconds 3");
            string notifications = "\nUI/HUD/Notifications/List/NotificationWidget(Clone)/Content/Text: ";
            Assert.Contains(notifications + "\"New visitors: Beginners\"", game.Host.Screen());
            // Only the ski centre is there: nothing of the first game's buildings carried over.
            Assert.Single(Game.BuildingService.Buildings);
            // One in-game music instance plays, not one left over from each game.
            Assert.Single(game.Host.Screen().Split('\n'), l => l.StartsWith("audio event:/Music/InGameMusic: playing"));

            game.Run("key F9", "seconds 5");
            string screen = game.Host.Screen();
            Assert.Contains(notifications + "\"A building is waiting for a constructor\"", screen);
            // No notification widget is left at the root, outside the HUD's list.
            Assert.DoesNotContain("\nNotificationWidget(Clone)", screen);
            // The loaded save adds its restaurant site to the ski centre.
            Assert.Equal(2, Game.BuildingService.Buildings.Count);
        }
    }
}
