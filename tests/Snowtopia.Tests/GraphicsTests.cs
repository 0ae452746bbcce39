/*
 * Starts a level through GameHost and reads what it would draw from two sources: the host's screen
 * text and the renderers' own state. That covers instance counts and enabled flags, preview
 * materials, drawn shapes, mesh vertices and compute buffers. Buffer counts are taken before a
 * change and compared after it, so the tests see buffers released with their owner.
 */
using System.Linq;
using System.Text.RegularExpressions;
using DORBEDEX.Unity;
using Snowtopia.Graphics.Instancing;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    // What the game would draw, as Player/commands/graphics.txt shows it: instanced props, effects, preview materials, path meshes.
    public class GraphicsTests
    {
        private const string Restaurant = "press UI/Panels/ServicesPanel/Lines/Line widget/BuildingToolbarServiceItem(Clone)";
        private const string Preview = "renderer Runtime Objects/Buildings/Restaurant/Restaurant/Model: ";

        private static GameHost NewGame()
        {
            GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5");
            return game;
        }

        /// <summary>
        /// Reads the number after "compute buffers: " in the screen text. If there is no such line
        /// the group is empty and int.Parse throws.
        /// </summary>
        private static int ComputeBuffers(GameHost game)
        {
            return int.Parse(Regex.Match(game.Host.Screen(), "compute buffers: (\\d+)").Groups[1].Value);
        }

        [Fact]
        public void TreesAndBorderPostsFillTheirBuffersATreeUnderABuildingIsHiddenAndTheBuffersAreReleasedWithTheLevel()
        {
            using GameHost game = NewGame();
            InstancingRenderer trees = Game.TreeSystem.InstancingSystem.Renderer;
            Assert.Equal(346, trees.InstanceTransforms.Count);
            Assert.Equal(2u, trees.InstanceStates.Items[0].ModelId);
            // Take(346) limits the count to the instances in use: 345 of the 346 start enabled.
            Assert.Equal(345, trees.InstanceStates.Items.Take(346).Count(s => s.Enabled != 0));
            Assert.Equal(27, Game.BorderSystem.Renderer.InstanceStates.Items.Take(Game.BorderSystem.Renderer.InstanceStates.Count).Count(s => s.Enabled != 0));
            // Each model drawn each frame, and its shadows, from the GPU's instance buffers
            Assert.Contains("meshes drawn: BorderPost x2 (indirect, of 27 instances), DeadTree x2 (indirect, of 346 instances), FirTree x2 (indirect, of 346 instances), PineTree x2 (indirect, of 346 instances)", game.Host.Screen());
            int buffers = ComputeBuffers(game);

            // Placing the restaurant at this site disables the tree instance at index 345, leaving
            // 344 enabled.
            game.Run("press UI/HUD/Toolbar/Services", Restaurant, "mouse-world 27 -356", "frames 2", "click", "click", "frames 2");
            Assert.Equal(0u, trees.InstanceStates.Items[345].Enabled);
            Assert.Equal(344, trees.InstanceStates.Items.Take(346).Count(s => s.Enabled != 0));

            // After F5 and F9 the tree renderer is a new object, yet the buffer count matches the
            // earlier one, so the old renderer's buffers were released.
            game.Run("key F5", "key F9", "seconds 5");
            Assert.NotSame(trees, Game.TreeSystem.InstancingSystem.Renderer);
            Assert.Equal(buffers, ComputeBuffers(game));
        }

        [Fact]
        public void TheBuildingPreviewShowsGhostErrorAndConfirmMaterialsAndItsFeedbackEffects()
        {
            using GameHost game = NewGame();
            game.Run("press UI/HUD/Toolbar/Services", Restaurant);
            Assert.Contains(Preview + "Ghost", game.Host.Screen());

            // At this pointer position the preview takes the Error material and draws an outline
            // of lines and polylines, with no effect queued this frame.
            game.Run("mouse-world 40 -320", "frames 2");
            string screen = game.Host.Screen();
            Assert.Contains(Preview + "Error", screen);
            Assert.Contains("shapes drawn: Line x14, Polyline x2", screen);
            Assert.Empty(Game.EffectStack.m_effectsThisFrame);

            game.Run("mouse-world 27 -356", "frames 2");
            Assert.Contains(Preview + "Confirm", game.Host.Screen());
            game.Run("mouse-world 666 -300", "frames 2");
            Assert.Contains(Preview + "Confirm", game.Host.Screen());

            // Two clicks place the building, and the preview renderer and its shapes leave the
            // screen.
            game.Run("click", "click", "frames 2");
            screen = game.Host.Screen();
            Assert.DoesNotContain("renderer Runtime Objects/Buildings/Restaurant", screen);
            Assert.DoesNotContain("shapes drawn", screen);
        }

        [Fact]
        public void ASlopeRibbonLiesOnItsBordersAndASlopeStartedOnItShowsTheConnection()
        {
            using GameHost game = NewGame();
            SlopeTests.DrawSlope(game, "0 -20", "-20 -150", "-15 -344");
            SlopeGeometryData geometry = ((SlopeScript)Game.BuildingService.Buildings.Single(b => b.Script is SlopeScript).Script).Slope.GeometryData;
            Vector3[] vertices = geometry.PathMesh.vertices;
            PositionAndBorders2D point = geometry.Path.Items[10];
            // Left border, centre, right border of each path point, on the ground (the slope's carving came after)
            Vector2[] borders = { point.LeftBorder, point.Center, point.RightBorder };
            // Path point 10 owns vertices 30 to 32, three per point. Each vertex's height must
            // match the terrain's, compared to whole units.
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(borders[i], vertices[30 + i].ToHorizontal());
                Assert.Equal(World.Terrain.GetExactPositionAt(borders[i]).y, vertices[30 + i].y, 0);
            }
            // Four triangles of three indices sit between each pair of neighbouring points: a path
            // of 11 points has 10 gaps and 120 indices.
            Assert.Equal(4 * 3 * (geometry.Path.Count - 1), geometry.PathMesh.triangles.Length);

            // The slope tool clicked on the drawn slope's second point starts a new slope there,
            // and its preview adds a sphere.
            game.Run("press UI/HUD/Toolbar/Slopes", "press UI/HUD/Toolbar/Slopes", "press UI/Panels/SlopesPanel/Lines/Line widget/BuildingToolbarSlopeItem(Clone)",
                "mouse-world -20 -150", "click", "mouse-world -100 -250", "frames 2");
            Assert.Matches("shapes drawn: Line x\\d+, Polyline x1, Sphere x1", game.Host.Screen());
        }

        [Fact]
        public void ALiftCableIsATubeBetweenItsCablePoints()
        {
            using GameHost game = NewGame();
            game.Run("press UI/HUD/Toolbar/Lifts", "press UI/Panels/LiftsPanel/Lines/Line widget/LiftBuildingToolbarItem(Clone)[1]",
                "mouse-world 10 -343", "click", "mouse-world 10 -40", "click", "frames 2");
            Lift lift = ((LiftScript)Game.BuildingService.Buildings.Single(b => b.Script is LiftScript).Script).Lift;
            Mesh cable = lift.LiftComponent.transform.Find("Lift Cable").GetComponent<MeshFilter>().sharedMesh;

            // Each section: 8 sides around the cable, its two ends interleaved, two triangles per side joining both ends
            Vector3[] vertices = cable.vertices;
            int[] triangles = cable.triangles;
            // Vertices come in blocks of 16 (8 sides at each of a section's two ends), with at
            // least two blocks.
            Assert.True(vertices.Length >= 32 && vertices.Length % 16 == 0);
            Assert.Equal(Enumerable.Range(0, vertices.Length), triangles.Distinct().OrderBy(i => i));
            for (int t = 0; t < triangles.Length; t += 6)
            {
                // Even indices are one end of a section and odd ones the other, so each side's 6
                // indices go end, other end, end, end, other end, other end.
                Assert.Equal(new[] { 0, 1, 0, 0, 1, 1 }, triangles.Skip(t).Take(6).Select(i => i % 2));
                // Indices t and t+2 are neighbouring vertices on the same end. Their distance is
                // an octagon's side for radius 0.125: 2 × 0.125 × sin(π/8), about 0.0957.
                Assert.Equal(2f * 0.125f * Mathf.Sin(Mathf.PI / 8f), Vector3.Distance(vertices[triangles[t]], vertices[triangles[t + 2]]), 3);
            }
        }

        [Fact]
        public void TheTreePainterRendersItsInstancesWhileEnabledAndReleasesThem()
        {
            using GameHost game = NewGame();
            int buffers = ComputeBuffers(game);
            // The renderer component is built by hand: its assets, resources and transform list
            // are set before AddInstance, then a frame renders it.
            InstancingRendererComponenent painter = new GameObject("Tree painter").AddComponent<InstancingRendererComponenent>();
            painter.MeshAssets = Game.Resources.TreetInstanceAsset;
            painter.Resources = Game.Resources.InstancingResources;
            painter.m_instanceTransforms = new System.Collections.Generic.List<InstanceTransform>();
            painter.AddInstance(new Vector3(10f, 0f, -200f));
            game.Run("frames 1");

            painter.SetInstanceState(0, false);
            // The disabled instance is still counted, and the buffers stay above the level's count
            // while the component lives.
            Assert.Equal("1", painter.InstanceCount);
            Assert.True(ComputeBuffers(game) > buffers);

            // Object.Destroy takes effect at the end of the frame, so a frame runs before the
            // count is compared.
            Object.Destroy(painter.gameObject);
            game.Run("frames 1");
            Assert.Equal(buffers, ComputeBuffers(game));
        }
    }
}
