using System;
using DORBEDEX.Unity;
using SpiritLand.BuildingSystem;
using UnityEngine;
using Xunit;

namespace Snowtopia.Tests
{
    public class ModifierTests
    {
        /// <summary>
        /// Creates a building from its descriptor under Data/Buildings/Descriptors and keeps only
        /// its modifiers.
        /// </summary>
        static IBuildingModifiers Build(string name)
        {
            BuildingController building = Game.BuildingService.CreateBuilding(Resources.Load<BuildingDescriptor>("Data/Buildings/Descriptors/" + name));
            return building.BuildingRuntimeParameters.Modifiers;
        }

        static void Unlock(ModifierSlot slot, float value, Type category)
        {
            new ModifierUnlockable { Modifier = new Modifier { Slot = slot, Value = value, Categories = { category } } }.Apply();
        }

        // A modifier on a category reaches the buildings bound to it or to a category under it in the tree, on the
        // slot that maintenance buildings, services and lifts share, whether they are built before or after it.
        [Fact]
        public void AModifierReachesTheBuildingsUnderItsCategoryOnly()
        {
            using GameHost game = Level.Start();
            ModifierSlot workers = Game.Data.BuildingsData.ServiceSlots.WorkersCount;
            IBuildingModifiers groomers = Build("SnowgroomerWharehouse");
            IBuildingModifiers restaurant = Build("Restaurant");

            // The values 1, 2 and 4 show which categories reached each building: the garage gets 1
            // only, a restaurant 2 only, and no lift value adds.
            Unlock(workers, 1f, typeof(IBuildingAgentsCategory));
            Unlock(workers, 2f, typeof(IVisitorNeedBuildingCategory));
            Unlock(workers, 4f, typeof(ILiftCategory));
            // Built after the unlocks, this restaurant still gets 2, so modifiers also reach later
            // buildings.
            IBuildingModifiers laterRestaurant = Build("Restaurant");

            Assert.Equal(1f, groomers.GetModifier(workers).Value);
            Assert.Equal(2f, restaurant.GetModifier(workers).Value);
            Assert.Equal(2f, laterRestaurant.GetModifier(workers).Value);
        }
    }
}
