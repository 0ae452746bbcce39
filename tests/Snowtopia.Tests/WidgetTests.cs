using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class WidgetTests
    {
        [Fact]
        public void TheVersionIsShownAPanelFoldsAndAHelpBoxFollowsThePointer()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10");
            Assert.Contains("Canvas/MainMenu/Version: \"v.0.1.0\"", game.Host.Screen());

            game.Run("press Canvas/MainMenu/Play", "seconds 10", "press UI/HUD/TutoEntries/Fold");
            Assert.DoesNotContain("UI/HUD/TutoEntries/Content", game.Host.Screen());
            game.Run("press UI/HUD/TutoEntries/Fold");
            Assert.Contains("UI/HUD/TutoEntries/Content/Title: \"Welcome to Snowtopia\"", game.Host.Screen());

            RectTransform box = GameObject.Find("UI").transform.Find("HUD/HelpBoxes/NoFreeWorker").GetComponent<RectTransform>();
            box.gameObject.SetActive(true);
            game.Run("mouse 300 200");
            Assert.Equal(new Vector2(300f, 200f) - Vector2.Scale(new Vector2(1920f, 1080f), box.anchorMin), box.anchoredPosition);
        }
    }
}
