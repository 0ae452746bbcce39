using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Unity;
using SpiritLand.BuildingSystem;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class ResearchTests
    {
        /// <summary>
        /// The AgeWidget index selects the age column: [0] is the first age and [1] is the next.
        /// </summary>
        private const string Tree = "UI/Panels/ResearchPanel/Ages/AgeWidget(Clone)";

        // Creates a finished building of this script the way the game creates the world buildings at start, and (staff)
        // fills its work slots from the pool
        internal static BuildingController Build<T>(float x, float z, bool staff = true) where T : IBuildingScript
        {
            // Takes the first descriptor whose script is of type T.
            BuildingController building = Game.BuildingService.CreateBuilding(Game.Data.BuildingsData.Buildings.First(b => b.BuildingScript is T));
            building.transform.position = new Vector3(x, 0f, z);
            // Skips construction, so the building works at once.
            building.ValidateAndSkipConstruction();
            // When staff is false the loop runs over an empty list and no worker is assigned.
            foreach (IWorkSlot slot in staff ? building.GameElement.GetAspectOfType<WorkSlotOwner>().Slots : new List<IWorkSlot>())
            {
                // A worker is created whenever the pool has none free, so every slot gets filled.
                slot.SetWorker(Game.WorkerPool.GetFreeWorker() ?? Game.WorkerPool.CreateWorker());
            }
            return building;
        }

        private static float LabSpeed(BuildingController lab)
        {
            ResearchLabScript script = (ResearchLabScript)lab.Script;
            // Base speed plus the work speed modifier: 22 here without the upgrade and 27 with it,
            // so the upgrade adds 5.
            return script.Template.ResearchBaseSpeed + script.Modifiers.WorkSpeed.Value;
        }

        [Fact]
        public void AStaffedLabResearchesTheQueuedResearchAndUnlocksItsBuilding()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
            Build<ResearchLabScript>(30f, -350f);
            // Queues the first research of the first age, then runs 30 seconds.
            game.Run("press UI/HUD/Toolbar/Research", "frames 2", "press " + Tree + "[0]/Researches/ResearchWidget(Clone)[0]", "seconds 30");

            string screen = game.Host.Screen();
            Assert.Contains(Tree + "[0]/Researches/ResearchWidget(Clone)[0]/Started: \"Researching\"", screen);
            Assert.Contains("UI/HUD/Researches/List/Research(Clone)/Name: \"Mechanic workshop\"", screen);
            // The gauge reads 33% after those 30 seconds.
            Assert.Contains("UI/HUD/Researches/List/Research(Clone)/Active/Gauge/Value: \"33%\"", screen);
            Assert.Contains(Tree + "[0]/Researches/ResearchWidget(Clone)[1]/Locked: \"Locked\"", screen);
            BuildingDescriptor workshop = Game.Data.BuildingsData.Buildings.First(b => b.BuildingScript is MechanicWorkshopScript);
            Assert.False(Game.GameplaySession.Buildings.IsUnlocked(workshop));

            // 65 more seconds, 95 in all, finish the research.
            game.Run("seconds 65");
            screen = game.Host.Screen();
            Assert.True(Game.GameplaySession.Buildings.IsUnlocked(workshop));
            Assert.Contains(Tree + "[0]/Researches/ResearchWidget(Clone)[0]/Finished: \"Researched\"", screen);
            Assert.Contains(Tree + "[0]/Researches/ResearchWidget(Clone)[1]/Available: \"Available\"", screen);
            Assert.Contains("\"Research complete: Mechanic workshop\"", screen);
            Assert.Contains("UI/HUD/Researches/NoResearch: \"No research in progress\"", screen);
            // Research points are compared to zero decimal places.
            Assert.Equal(20f, Game.GameplaySession.ResearchPoints, 0);
        }

        // The cheat finishes every research at once, the queued one too: it leaves the queue and its building is unlocked
        [Fact]
        public void AQueuedResearchFinishedByTheCheatUnlocksItsBuilding()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Toolbar/Research", "frames 2",
                "press " + Tree + "[0]/Researches/ResearchWidget(Clone)[0]", "key F12", "press UI/Screens/Cheat/UnlockResearches");

            BuildingDescriptor workshop = Game.Data.BuildingsData.Buildings.First(b => b.BuildingScript is MechanicWorkshopScript);
            Assert.Empty(Game.ResearchService.ResearchesQueue);
            Assert.True(Game.GameplaySession.Buildings.IsUnlocked(workshop));
        }

        [Fact]
        public void ReachingTheNextAgeLetsThePlayerChooseASpeciality()
        {
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3", "press UI/HUD/Toolbar/Research", "frames 2");
            Assert.Contains(Tree + "[1]/Header/Locked: \"Next age\"", game.Host.Screen());

            // The points are set directly, and UpdateResearchesStatus refreshes the panel so Start
            // appears without waiting for research.
            Game.GameplaySession.ResearchPoints = 41f;
            Game.ResearchService.UpdateResearchesStatus();
            game.Run("press " + Tree + "[1]/Header/Unlocked/Start");
            Assert.Equal(2, Game.GameplaySession.Age);
            Assert.Contains("UI/Specialities(Clone)/List/Speciality(Clone)[1]/Label: \"Little station\"", game.Host.Screen());

            game.Run("press UI/Specialities(Clone)/List/Speciality(Clone)[1]");
            string screen = game.Host.Screen();
            Assert.Equal(new[] { ESpecialityType.LittleStation }, Game.GameplaySession.Specialities);
            Assert.DoesNotContain("UI/Specialities(Clone)", screen);
            Assert.Contains(Tree + "[1]/Header/Finished: \"Age reached\"", screen);
            Assert.Contains("UI/HUD/Specialities/Speciality(Clone)/Unlocked/Name: \"Little station\"", screen);
        }

        [Fact]
        public void AResearchedUpgradeToggledInTheLabsPanelSpeedsItUpAndIsKeptBySaves()
        {
            const string Toggle = "press UI/HUD/Selection/Panel/Contents/ResearchLab/Upgrades/List/SelectionUpgrade(Clone)";
            using GameHost game = new GameHost();
            game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
            BuildingController lab = Build<ResearchLabScript>(30f, -350f);
            // Research entry 3 runs for 95 seconds, after which the lab's single upgrade is
            // available but not yet active.
            game.Run("press UI/HUD/Toolbar/Research", "frames 2", "press " + Tree + "[0]/Researches/ResearchWidget(Clone)[3]", "seconds 95");

            BuildingUpgradeDefinition upgrade = lab.UpgradeController.Upgrades.Keys.Single();
            Assert.Equal(BuildingUpgradeController.UpgradeState.Available, lab.UpgradeController.Upgrades[upgrade]);
            Assert.Equal(22f, LabSpeed(lab));

            // Clicking the lab's position selects it, and the toggle activates the upgrade.
            game.Run("mouse-world 30 -350", "click", Toggle);
            Assert.Equal(27f, LabSpeed(lab));
            // F5 saves and F9 loads, with game seconds run after each key.
            game.Run("key F5", "seconds 5", "key F9", "seconds 3");

            // The lab is looked up again, so the checks read the building that exists after the
            // load.
            lab = Game.BuildingService.Buildings.Single(b => b.Script is ResearchLabScript);
            Assert.Equal(BuildingUpgradeController.UpgradeState.Active, lab.UpgradeController.Upgrades[upgrade]);
            Assert.Equal(27f, LabSpeed(lab));
            // Toggling again deactivates the upgrade and brings the speed back to 22.
            game.Run("mouse-world 30 -350", "click", Toggle);
            Assert.Equal(BuildingUpgradeController.UpgradeState.Available, lab.UpgradeController.Upgrades[upgrade]);
            Assert.Equal(22f, LabSpeed(lab));
        }
    }
}
