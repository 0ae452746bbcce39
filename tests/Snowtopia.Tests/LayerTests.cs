using Xunit;

namespace Snowtopia.Tests
{
    public class LayerTests
    {
        [Fact]
        public void TheLayersPanelSwitchesTheInfluenceOverlaysOfAnExclusiveGroup()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Layers/Attractiveness", "frames 1");
            UnityEngine.Terrain terrain = World.TerrainSystem.TerrainComponent.Terrain;
            Assert.True(Game.LayerService.IsLayerTypeActive(ELayerType.AttractivnessLayer));
            Assert.Equal("InfluenceOverlay", terrain.materialTemplate.name);
            Assert.Contains("UI/HUD/Layers/Attractiveness/Toggle: toggle on", game.Host.Screen());

            game.Run("press UI/HUD/Layers/Security", "frames 1");
            Assert.False(Game.LayerService.IsLayerTypeActive(ELayerType.AttractivnessLayer));
            Assert.True(Game.LayerService.IsLayerTypeActive(ELayerType.SecurityLayer));
            Assert.Contains("UI/HUD/Layers/Attractiveness/Toggle: toggle off", game.Host.Screen());

            game.Run("press UI/HUD/Layers/Security", "frames 1");
            Assert.Empty(Game.LayerService.CurrentLayers);
            Assert.Same(World.TerrainSystem.TerrainComponent.Material, terrain.materialTemplate);
        }
    }
}
