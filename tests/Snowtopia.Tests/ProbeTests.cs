using System;
using System.Linq;
using DORBEDEX.Unity;
using SpiritLand.BuildingSystem;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Snowtopia.Tests
{
    public class ProbeTests
    {
        private readonly ITestOutputHelper m_out;
        public ProbeTests(ITestOutputHelper o) { m_out = o; }

        static object F(object o, string n) { var t = o.GetType(); var f = t.GetField(n, System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.NonPublic); if (f != null) return f.GetValue(o); return t.GetProperty(n, System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.NonPublic).GetValue(o); }
        [Fact]
        public void Probe()
        {
            using GameHost game = new GameHost();
            try
            {
                game.Run("frames 10", "press Canvas/MainMenu/Play", "seconds 3");
                BuildingDescriptor lab = Game.Data.BuildingsData.Buildings.First(b => b.BuildingScript is ResearchLabScript);
                BuildingController c = Game.BuildingService.CreateBuilding(lab);
                c.transform.position = new Vector3(30, 0, -350);
                c.ValidateAndSkipConstruction();
                game.Run("seconds 3");
                m_out.WriteLine("workers " + Game.WorkerPool.Workers.Count);
                var script = (ResearchLabScript)c.Script;
                m_out.WriteLine("slots " + script.WorkSlots.Slots.Count);
                foreach (var slot in script.WorkSlots.Slots) slot.SetWorker(Game.WorkerPool.GetFreeWorker());
                game.Run("press UI/HUD/Toolbar/Research", "frames 5");
                m_out.WriteLine(game.Host.Screen());
                game.Run("press UI/Panels/ResearchPanel/Ages/AgeWidget(Clone)[0]/Researches/ResearchWidget(Clone)[0]", "frames 2");
                var research = Game.ResearchService.GetCurrentResearch()?.Researchable;
                m_out.WriteLine("queue " + Game.ResearchService.ResearchesQueue.Count);
                for (int i = 0; i < 8 && research != null; i++)
                {
                    game.Run("seconds 30");
                    var item = Game.ResearchService.GetOrCreateResearchItem(research);
                    m_out.WriteLine($"t={Game.GameTimeHours.Time:0.00} progress={item.Progress} status={item.Status} points={Game.GameplaySession.ResearchPoints} unlocked={string.Join(",", Game.GameplaySession.Buildings.Unlocked.Select(x => x.name))}");
                }
                m_out.WriteLine(game.Host.Screen());
            }
            finally
            {
                m_out.WriteLine(game.Output.ToString());
            }
        }
    }
}
