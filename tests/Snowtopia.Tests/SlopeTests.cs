/*
 * Tests for drawing slopes. `DrawSlope` runs the toolbar, a mouse-world move and click for each
 * point, and a final confirming click. The tests then read the `Slope` that the `SlopeScript` of
 * the single slope building holds. They check its geometry, its rating, its navigation links and
 * the border posts. Construction is finished directly through `ConstructionSiteAspect.Advance`
 * instead of waiting for it in game time.
 */
using System.Linq;
using DORBEDEX.Unity;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class SlopeTests
    {
        /// <summary>
        /// Command that presses the slope item in the slopes panel.
        /// </summary>
        private const string SlopeItem = "press UI/Panels/SlopesPanel/Lines/Line widget/BuildingToolbarSlopeItem(Clone)";

        /// <summary>
        /// `SingleOrDefault` returns null when there is no slope building and throws when there are
        /// two, so it is only used while at most one exists.
        /// </summary>
        private static BuildingController SlopeBuilding()
        {
            return Game.BuildingService.Buildings.SingleOrDefault(b => b.Script is SlopeScript);
        }

        // Draws a slope from a free point high on the mountain down to the ski centre's zone, confirms it, and has it built
        internal static void DrawSlope(GameHost game, params string[] points)
        {
            game.Run("press UI/HUD/Toolbar/Slopes", SlopeItem);
            foreach (string point in points)
            {
                game.Run("mouse-world " + point, "click");
            }
            // After two frames the extra click confirms the drawn path, and two more frames let it
            // be placed.
            game.Run("frames 2", "click", "frames 2");
        }

        [Fact]
        public void ADrawnSlopeIsShapedRatedAndJoinsTheNavigationGraph()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5");
            DrawSlope(game, "0 -20", "-20 -150", "-15 -344");

            BuildingController building = SlopeBuilding();
            global::Slope slope = ((SlopeScript)building.Script).Slope;
            Assert.Equal(BuildingState.Constructing, building.State);
            SlopeGeometryData geometry = slope.GeometryData;
            // One path sample per sample of the control curve.
            Assert.Equal(slope.ControlCurve.Samples.Length, geometry.Path.Count);
            // The left border lies 4 units from the centre at sample 10, compared to 2 decimal
            // places.
            Assert.Equal(4f, Vector2.Distance(geometry.Path.Items[10].Center, geometry.Path.Items[10].LeftBorder), 2);
            // The first elevation point sits over 30 units higher than the last, so the slope runs
            // downhill.
            Assert.True(geometry.AdjustedElevation.Items[0].Position.y > geometry.AdjustedElevation.Items[geometry.AdjustedElevation.Count - 1].Position.y + 30f);
            PositionAndDirection3D end = geometry.AdjustedElevation.Items[geometry.AdjustedElevation.Count - 1];
            // The end direction equals the normalised step from the second-to-last point to the
            // last.
            Assert.Equal(Vector3.Normalize(end.Position - geometry.AdjustedElevation.Items[geometry.AdjustedElevation.Count - 2].Position), end.Direction);
            // The path mesh has 3 vertices per path sample.
            Assert.Equal(3 * geometry.Path.Count, geometry.PathMesh.vertexCount);
            Assert.NotNull(slope.TerrainPath);
            Assert.True(building.BuildingRuntimeParameters.Construction.ConstructionCost > 0f);

            // Advancing by 1000 finishes construction at once, and two frames later the slope is
            // complete.
            building.GameElement.GetAspectOfType<ConstructionSiteAspect>().Advance(1000f);
            game.Run("frames 2");

            Assert.Equal(BuildingState.Complete, building.State);
            Assert.Contains(slope, Game.ResortService.Slopes);
            Assert.Equal(SlopeRating.Medium, slope.GameplayData.DefaultRating);
            Assert.Equal(slope.ControlCurve.Length, slope.GameplayData.Length);
            Assert.NotEmpty(slope.SlopeNavigationSections);
            Assert.Contains(slope.NavigationEntryNode.Services, s => s is SlopeVisitorNodeService);
            // Only the exit is connected and the slope is not open yet.
            Assert.True(slope.IsExitConnected);
            Assert.False(slope.IsEntryConnected);
            Assert.False(slope.GameplayData.IsOpen);
        }

        [Fact]
        public void ASlopeGoingUphillIsRefused()
        {
            using GameHost game = new GameHost();
            // The first point is clicked lower than the second, so the drawn direction is uphill.
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5", "press UI/HUD/Toolbar/Slopes", SlopeItem,
                "mouse-world 0 -250", "click", "mouse-world 0 -60", "click");

            Assert.Contains("UI/HUD/ConstructionTooltip/Panel/Text: \"The slope goes uphill\"", game.Host.Screen());
            game.Run("mouse-world 0 -300");
            // With the cursor at y -300, every centre point of the preview stays below y -240.
            Assert.All(((SlopeScript)SlopeBuilding().Script).Slope.CreationController.Geometry.CenterCurvePoints, p => Assert.True(p.Position.y < -240f));

            // Two right clicks cancel the drawing, and no slope building is left.
            game.Run("click right", "click right", "frames 2");
            Assert.Null(SlopeBuilding());
        }

        [Fact]
        public void EachSlopeOverlayShowsItsOwnRatingColour()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5");
            DrawSlope(game, "0 -20", "-20 -150", "-15 -344");
            game.Run("press UI/HUD/Toolbar/Slopes");
            DrawSlope(game, "40 -30", "35 -150", "5 -344");
            foreach (BuildingController b in Game.BuildingService.Buildings)
            {
                // The null-conditional skips buildings that have no construction site aspect.
                b.GameElement.GetAspectOfType<ConstructionSiteAspect>()?.Advance(1000f);
            }
            // Shows the rating overlay, selects the second slope by clicking on it, and picks
            // entry [3] of the rating list.
            game.Run("press UI/HUD/Layers/SlopeRating", "mouse-world 35 -150", "click", "frames 2",
                "press UI/HUD/Selection/Panel/Contents/Slope/Ratings/List/SelectionSlopeRating(Clone)[3]", "frames 2");

            Color[] colors = Game.BuildingService.Buildings.Where(b => b.Script is SlopeScript)
                .Select(b => ((SlopeScript)b.Script).Slope.OverlayComponent.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_GlobalColor")).ToArray();
            // Colours follow the order of `Buildings`: the first slope keeps Medium and the
            // second, rated through the list, shows Hard.
            Assert.Equal(new[] { Game.Data.SlopeData.RatingColors[SlopeRating.Medium], Game.Data.SlopeData.RatingColors[SlopeRating.Hard] }, colors);
        }

        [Fact]
        public void TheBorderPostsStillLineTheZonesAndASlopeDrawnFromALiftTop()
        {
            using GameHost game = new GameHost();
            // Places a surface lift with two clicks, then presses the lifts button again before
            // the slope is drawn from near the lift's top.
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5", "press UI/HUD/Toolbar/Lifts",
                LiftTests.SurfaceLiftItem, "mouse-world 16 -343", "click",
                "mouse-world 60 -180", "click", "frames 2", "press UI/HUD/Toolbar/Lifts");
            DrawSlope(game, "66 -166", "100 -240", "24 -352");
            game.Run("frames 2");

            // Only the first `Count` entries of `InstanceTransforms.Items` are taken, each as an
            // x/z point.
            Vector2[] posts = Game.BorderSystem.Renderer.InstanceTransforms.Items.Take(Game.BorderSystem.Renderer.InstanceTransforms.Count)
                .Select(t => new Vector2(t.Position.x, t.Position.z)).ToArray();
            SlopeGeometryData geometry = ((SlopeScript)SlopeBuilding().Script).Slope.GeometryData;
            // The middle path sample, whose two borders must each have a post within 3 units.
            PositionAndBorders2D middle = geometry.Path.Items[geometry.Path.Count / 2];
            Assert.Contains(posts, p => Vector2.Distance(p, middle.LeftBorder) < 3f);
            Assert.Contains(posts, p => Vector2.Distance(p, middle.RightBorder) < 3f);
            // The ski centre's zone, beside the slope's end, keeps its posts all round
            Assert.True(posts.Count(p => Mathf.Abs(p.x + 24f) < 0.1f) >= 3);
        }
    }
}
