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
            GameSettings settings = Core.GameSettings;

            game.Run("press Canvas/MainMenu/Play", "seconds 4");

            string[] level = { "CoreModule", "WorldModule", "GameRuntimeModule", "DemoGameplayModule", "InterfaceModule" };
            Assert.Equal(level, Framework.SceneController.Modules.Select(m => m.GetType().Name));
            string[] started = game.Output.ToString().Split('\n').Where(l => l.Contains("Start module ")).Select(l => l.Trim().Split(' ').Last()).ToArray();
            Assert.Equal(new[] { "CoreModule", "MainMenuModule" }.Concat(level.Skip(1)), started);
            Assert.Same(settings, Core.GameSettings);
            Assert.False(SceneManager.GetSceneByName("MainMenu").isLoaded);
        }
    }
}
