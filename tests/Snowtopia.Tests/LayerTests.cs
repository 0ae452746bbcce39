/*
 * Starts a level with Level.Start and checks the layer toggles against the terrain's overlay and
 * splat property block. It then compares the attractiveness influence map before and after a
 * restaurant is placed.
 */
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class LayerTests
    {
        [Fact]
        public void TheLayersPanelSwitchesTheTerrainOverlaysAndTheBuildingToolShowsTopologyOverIt()
        {
            using GameHost game = Level.Start();
            // The overlays switch each other off: pressing Security turns Attractiveness off. The
            // terrain's splat block then holds the security map's texture.
            game.Run("press UI/HUD/Layers/Attractiveness", "press UI/HUD/Layers/Security");
            string screen = game.Host.Screen();
            Assert.Contains("UI/HUD/Layers/Attractiveness/Toggle: toggle off", screen);
            Assert.Contains("UI/HUD/Layers/Security/Toggle: toggle on", screen);
            Assert.Contains("terrain Terrain: InfluenceOverlay", screen);
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            World.TerrainSystem.TerrainComponent.Terrain.GetSplatMaterialPropertyBlock(block);
            Assert.Same(Game.InfluenceMaps.Security.Texture, block.GetTexture("Texture"));

            // Picking a maintenance building tool turns Topology on and Security off, and the
            // terrain shows the topology overlay.
            game.Run("press UI/HUD/Toolbar/Maintenance", "press UI/Panels/MaintenancePanel/Lines/Line widget/BuildingToolbarMaintenanceItem(Clone)[0]", "frames 2");
            screen = game.Host.Screen();
            Assert.Contains("UI/HUD/Layers/Topology/Toggle: toggle on", screen);
            Assert.Contains("UI/HUD/Layers/Security/Toggle: toggle off", screen);
            Assert.Contains("terrain Terrain: TopologyOverlay", screen);

            // After two right clicks Topology is off. Pressing Security then leaves both toggles
            // off and no terrain line on screen.
            game.Run("click right", "click right", "frames 2", "press UI/HUD/Layers/Security");
            screen = game.Host.Screen();
            Assert.Contains("UI/HUD/Layers/Topology/Toggle: toggle off", screen);
            Assert.Contains("UI/HUD/Layers/Security/Toggle: toggle off", screen);
            Assert.DoesNotContain("terrain Terrain", screen);
        }

        [Fact]
        public void TreesAndABuiltRestaurantRaiseTheAttractivenessVisitorsRead()
        {
            using GameHost game = Level.Start();
            Vector2 site = new Vector2(-27, -356), far = site + new Vector2(100, 0);
            float before = Game.InfluenceMaps.Attractivness.GetAt(site), farBefore = Game.InfluenceMaps.Attractivness.GetAt(far);
            // The base value is 10: the rest comes from the nature map built from the level's trees
            Assert.True(before > Game.Data.InfluenceData.BaseAttractivnessValue + 1);

            game.Run("press UI/HUD/Toolbar/Services", "press UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)", "frames 2",
                "mouse-world -27 -356", "click", "click", "frames 2");
            // The restaurant's attractiveness source (20, 40 m radius) adds to its site only
            Assert.Equal(before + 20, Game.InfluenceMaps.Attractivness.GetAt(site), 0.5f);
            // The site's value must be within 0.5 of before + 20, while far, 100 along x and so
            // outside the 40 m radius, stays exactly as it was.
            Assert.Equal(farBefore, Game.InfluenceMaps.Attractivness.GetAt(far));
        }
    }
}
