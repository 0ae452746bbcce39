/*
 * Builds a finished chair lift and slope, then drives the selection panel by clicking in the world
 * and pressing panel entries. It checks the texts the panel shows and the game objects its toggles
 * change. The lift, the slope and the overlay material are found once, and their state is read
 * again after each press.
 */
using System.Linq;
using DORBEDEX.Unity;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class LiftAndSlopePanelTests
    {
        private const string Contents = "UI/HUD/Selection/Panel/Contents/";

        [Fact]
        public void TheLiftAndSlopePanelsShowTheirValuesAndTheirTogglesChangeThem()
        {
            using GameHost game = new GameHost();
            // The stations sit at (10, -343) and (10, -40), about 303 m apart; the panel later
            // shows this as "300 m".
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 5", "press UI/HUD/Toolbar/Lifts",
                "press UI/Panels/LiftsPanel/Lines/Line widget/LiftBuildingToolbarItem(Clone)[1]", "mouse-world 10 -343", "click",
                "mouse-world 10 -40", "click", "frames 2");
            SlopeTests.DrawSlope(game, "3 -32", "-20 -150", "-15 -344");
            foreach (BuildingController b in Game.BuildingService.Buildings)
            {
                // The null-conditional skips buildings without a construction site, and the large
                // advance finishes both buildings at once.
                b.GameElement.GetAspectOfType<ConstructionSiteAspect>()?.Advance(1000f);
            }
            BuildingController liftBuilding = Game.BuildingService.Buildings.Single(b => b.Script is LiftScript);
            BuildingController slopeBuilding = Game.BuildingService.Buildings.Single(b => b.Script is SlopeScript);
            global::Slope slope = ((SlopeScript)slopeBuilding.Script).Slope;

            // (10, -200) lies on the lift's line between its stations, so this click selects the
            // lift.
            game.Run("press UI/HUD/Toolbar/Slopes", "frames 2", "mouse-world 10 -200", "click", "frames 2");
            string screen = game.Host.Screen();
            Assert.Contains(Contents + "Lift/Open/Status: \"Closed: no workers\"", screen);
            Assert.Contains(Contents + "Lift/Length/Value: \"300 m\"", screen);
            Assert.Contains(Contents + "Lift/Steepness/Value: \"7 °\"", screen);
            Assert.Contains(Contents + "Lift/Seats/Value: \"4 skiers\"", screen);
            game.Run("press " + Contents + "Lift/Priorities/List/SelectionLiftPriority(Clone)[2]");
            Assert.Equal(2, liftBuilding.GameElement.GetAspectOfType<DurabilityAspect>().Priority);

            // (-20, -150) is the slope's middle point, so this click switches the panel to the
            // slope.
            game.Run("mouse-world -20 -150", "click", "frames 2");
            screen = game.Host.Screen();
            Assert.Contains(Contents + "Slope/Open/Status: \"Open\"", screen);
            // Entry 1 of the ratings list is Easy, the slope's default, and the overlay shows the
            // Easy colour.
            Assert.Contains(Contents + "Slope/Ratings/List/SelectionSlopeRating(Clone)[1]/Selected: \"selected\"", screen);
            Assert.Contains(Contents + "Slope/Width/Value: \"8 m\"", screen);
            Material overlay = slope.OverlayComponent.GetComponent<MeshRenderer>().material;
            Assert.Equal(Game.Data.SlopeData.RatingColors[SlopeRating.Easy], overlay.GetColor("_GlobalColor"));

            // Entry 3 changes only the selected rating to Hard; the default stays Easy and the
            // overlay colour follows the selection.
            game.Run("press " + Contents + "Slope/Ratings/List/SelectionSlopeRating(Clone)[3]", "frames 2");
            Assert.Equal(SlopeRating.Hard, slope.GameplayData.SelectedRating);
            Assert.Equal(SlopeRating.Easy, slope.GameplayData.DefaultRating);
            Assert.Equal(Game.Data.SlopeData.RatingColors[SlopeRating.Hard], overlay.GetColor("_GlobalColor"));
            game.Run("press " + Contents + "Slope/Priorities/List/SelectionSlopePriority(Clone)[0]");
            // Entry 0 of the priority list gives the lowest priority value in the slope data.
            Assert.Equal(Game.Data.SlopeData.Priorities.Min(p => p.Data.Value), slopeBuilding.GameElement.GetAspectOfType<DurabilityAspect>().Priority);
        }
    }
}
