/*
 * Builds a slope and a chair lift with construction skipped, wears one of them down, then places a
 * maintenance building with ResearchTests.Build. It checks that the building's first agent takes a
 * task, brings the element back to its target and goes idle. All durations are game seconds run
 * through the host.
 */
using DORBEDEX.Unity;
using Xunit;

namespace Snowtopia.Tests
{
    public class MaintenanceTests
    {
        // A slope from high on the mountain to the ski centre and a chair lift beside it, built at once
        private static void BuildSlopeAndLift(GameHost game)
        {
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
            // The slope starts at (0, -20), near the lift's top at (10, -40), and ends at (-15,
            // -344), beside its bottom at (10, -343).
            SlopeTests.DrawSlope(game, "0 -20", "-20 -150", "-15 -344");
            game.Run("press UI/HUD/Toolbar/Lifts", "press UI/Panels/LiftsPanel/Lines/Line widget/LiftBuildingToolbarItem(Clone)[1]",
                "mouse-world 10 -343", "click", "mouse-world 10 -40", "click", "frames 2");
            foreach (BuildingController building in Game.BuildingService.Buildings)
            {
                building.GameElement.GetAspectOfType<ConstructionSiteAspect>()?.Advance(1000f);
            }
            game.Run("frames 2");
        }

        [Fact]
        public void ASnowgroomerGroomsTheWornSlopeBackToItsQualityTarget()
        {
            using GameHost game = new GameHost();
            BuildSlopeAndLift(game);
            DurabilityAspect slope = Game.ResortService.Slopes[0].DurabilityAspect;
            game.Run("seconds 60");
            // After a minute of play the slope keeps between 98 and 99.5 percent.
            Assert.InRange(slope.DurabilityPercent, 98f, 99.5f);

            SnowgroomerWharehouseScript garage = (SnowgroomerWharehouseScript)ResearchTests.Build<SnowgroomerWharehouseScript>(-30f, -350f).Script;
            // The negative amount wears the slope further, below its target, so the groomer has
            // work.
            slope.Repair(-0.5f);
            game.Run("seconds 15");
            Assert.IsType<Snowgroomer.SnowgroomerTaskGroom>(garage.BuildingAspect.Agents[0].CurrentTask);
            Assert.True(Game.DurabilityService.GetDurabilityData(slope).IsUnderRepair);
            Assert.True(Game.ResortService.Slopes[0].SlopeComponent.InterventionFmodEmitter.IsPlaying());

            game.Run("seconds 80");
            // Grooming stops within 0.02 of the target and never above it.
            Assert.InRange(slope.DurabilityNormalized, slope.RepairTargetNormalized - 0.02f, slope.RepairTargetNormalized);
            Assert.False(Game.DurabilityService.GetDurabilityData(slope).IsUnderRepair);
            Assert.Null(garage.BuildingAspect.Agents[0].CurrentTask);
        }

        [Fact]
        public void AMechanicRepairsTheWornLiftAndGoesBackAndTheWorkshopPanelListsIt()
        {
            using GameHost game = new GameHost();
            BuildSlopeAndLift(game);
            DurabilityAspect lift = Game.ResortService.Lifts[0].BuildingController.GameElement.GetAspectOfType<DurabilityAspect>();
            // Here the lift is worn with a negative amount before the workshop exists.
            lift.Repair(-0.6f);
            MechanicWorkshopScript workshop = (MechanicWorkshopScript)ResearchTests.Build<MechanicWorkshopScript>(40f, -350f).Script;
            game.Run("seconds 15");
            Assert.IsType<Mechanic.MechanicTaskRepair>(workshop.BuildingAspect.Agents[0].CurrentTask);

            game.Run("seconds 200");
            // After 200 more seconds the lift is back above 98 percent and the mechanic has no
            // task.
            Assert.True(lift.DurabilityNormalized > 0.98f);
            Assert.Null(workshop.BuildingAspect.Agents[0].CurrentTask);

            // Clicking the workshop's position selects it. The history lines name the workshop and
            // the lift, and each time starts with the day.
            game.Run("mouse-world 40 -350", "click", "frames 2");
            string lines = game.Host.Screen();
            Assert.Contains("Lines/MechanicSelectionMoveBaseHistoryLine(Clone)/Name: \"(Mechanic workshop #1)\"", lines);
            Assert.Contains("Lines/MechanicSelectionWorkTargetHistoryLine(Clone)/Name: \"(Chair lift #1)\"", lines);
            Assert.Contains("Lines/MechanicSelectionMoveTargetHistoryLine(Clone)/Time: \"Day 1 - ", lines);
        }
    }
}
