/*
 * Builds a research lab, starts a research and checks through the maintenances screen that
 * staffing its work slots opens it and scales its research output. Each slot change is a press on
 * that slot's screen path, followed by 45 seconds of game time before the research points are
 * read.
 */
using DORBEDEX.Unity;
using Xunit;

namespace Snowtopia.Tests
{
    public class WorkforceTests
    {
        private const string Line = "UI/Screens/Maintenances/Lines/StatsMaintenanceLine(Clone)";

        [Fact]
        public void TheWorkSlotsOpenTheLabAndSetItsEfficiency()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
            BuildingController lab = ResearchTests.Build<ResearchLabScript>(30f, -350f, false);
            game.Run("press UI/HUD/Toolbar/Research", "frames 2", "press UI/Panels/ResearchPanel/Ages/AgeWidget(Clone)[0]/Researches/ResearchWidget(Clone)[0]",
                "press UI/HUD/Stats/Maintenances", "seconds 10");
            // With no worker the lab shows as closed and earns nothing.
            Assert.Contains(Line + "/Status: \"Closed\"", game.Host.Screen());
            Assert.Equal(0f, Game.GameplaySession.ResearchPoints);

            game.Run("press " + Line + "/Workers/Slots/WorkSlot(Clone)[0]", "seconds 45");
            string screen = game.Host.Screen();
            Assert.Contains(Line + "/Status: \"Open\"", screen);
            Assert.Contains(Line + "/Workers/Slots/WorkSlot(Clone)[0]: toggle on", screen);
            Assert.Contains(Line + "/Workers/Slots/WorkSlot(Clone)[1]: toggle off", screen);
            // One worker yields 5 points in 45 seconds; a second brings the total to 15, so the
            // next 45 seconds earn 10, twice the first rate.
            Assert.Equal(5f, Game.GameplaySession.ResearchPoints, 0);

            game.Run("press " + Line + "/Workers/Slots/WorkSlot(Clone)[1]", "seconds 45");
            Assert.Equal(15f, Game.GameplaySession.ResearchPoints, 0);
            // Two workers of the pool now hold a slot.
            Assert.Equal(2, Game.WorkerPool.Workers.FindAll(w => w.Slot != null).Count);

            // Clicking the first slot of a full line keeps it and frees the ones after it
            game.Run("press " + Line + "/Workers/Slots/WorkSlot(Clone)[0]");
            Assert.Contains(Line + "/Workers/Slots/WorkSlot(Clone)[1]: toggle off", game.Host.Screen());
            // The lab is left with a single worker.
            Assert.Equal(1, lab.GameElement.GetAspectOfType<WorkSlotOwner>().WorkersCount);
        }
    }
}
