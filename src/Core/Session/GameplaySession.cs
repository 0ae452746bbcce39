/*
 * Holds the progress of one play session: unlocked buildings and upgrades, added modifiers,
 * research items and queue, current age, research points and specialities. Save flattens this into
 * a GameplaySessionSaveData.V1, using ids and Guids in place of objects. RestartSession rebuilds
 * the state from such a record through the building, research and modifier services. Raising the
 * age or adding a speciality asks the research service to refresh research statuses after the
 * change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using SpiritLand.BuildingSystem;

public class GameplaySession
{
    public Guid SessionGuid;
    public Guid Level;

    public UnlockableList<BuildingDescriptor> Buildings;
    public UnlockableList<BuildingUpgradeDefinition> Upgrades;

    public List<ResearchItem> Researches;

    public float ResearchPoints;
    public int Age;
    public List<Modifier> Modifiers;
    public List<ESpecialityType> Specialities = new List<ESpecialityType>();

    public GameplaySession()
    {
        Buildings = new UnlockableList<BuildingDescriptor>();
        Upgrades = new UnlockableList<BuildingUpgradeDefinition>();
        Modifiers = new List<Modifier>();
        Researches = new List<ResearchItem>();
        Specialities = new List<ESpecialityType>();
    }

    public void StartNewSession(Guid level)
    {
        // Only the session id, level and age are set here; unlocks, modifiers and research already
        // in this instance stay as they are.
        SessionGuid = Guid.NewGuid();
        Level = level;
        Age = 1;
    }

    public void RestartSession(GameplaySessionSaveData.V1 data)
    {
        Load(data);
    }

    public void UnlockAge(int a_age)
    {
        // The age only goes up. At Age 2, UnlockAge(1) and UnlockAge(2) do nothing, while
        // UnlockAge(3) sets the age to 3 and refreshes research.
        if (a_age > Age)
        {
            Age = a_age;
            Game.ResearchService.UpdateResearchesStatus();
        }
    }

    public void UnlockSpeciality(ESpecialityType a_speciality)
    {
        // A speciality is stored once, and research is refreshed only when a new one is added.
        if (!Specialities.Contains(a_speciality))
        {
            Specialities.Add(a_speciality);
            Game.ResearchService.UpdateResearchesStatus();
        }
    }

    public GameplaySessionSaveData.V1 Save()
    {
        // Only research with progress above zero is written, as its Guid, status and progress.
        // Modifiers keep their category list, slot Guid and value. The queue is read from the
        // research service, not from this class.
        return new GameplaySessionSaveData.V1()
        {
            SessionGuid = SessionGuid,
            Level = Level,
            UnlockedBuildings = Buildings.Unlocked.Select(b => b.ID).ToArray(),
            UnlockedUpgrades = Upgrades.Unlocked.Select(u => u.Guid).ToArray(),
            AddedModifiers = Modifiers.Select(m => new GameplaySessionSaveData.V1.ModifierData()
            {
                CategoryTypes = m.Categories.ToArray(),
                Guid = m.Slot.Guid,
                Value = m.Value,
            }).ToArray(),
            Researches = Researches.Where(r => r.Progress > 0).Select(r => new GameplaySessionSaveData.V1.ResearchData()
            {
                Researchable = r.Researchable.Guid,
                Status = r.Status,
                Progress = r.Progress,
            }).ToArray(),
            Age = Age,
            ResearchPoints = ResearchPoints,
            Specialities = Specialities,

            ResearchesQueue = Game.ResearchService.ResearchesQueue.Select(r => r.Researchable.Guid).ToList()
        };
    }

    private void Load(GameplaySessionSaveData.V1 data)
    {
        SessionGuid = data.SessionGuid;
        Level = data.Level;

        // Ids and Guids are resolved through the building service. Unlock skips entries already
        // unlocked and fires OnItemUnlocked for each new one.
        foreach (string buildingId in data.UnlockedBuildings)
        {
            Buildings.Unlock(Game.BuildingService.GetDescriptorById(buildingId));
        }

        foreach (Guid upgradeGuid in data.UnlockedUpgrades)
        {
            Upgrades.Unlock(Game.BuildingService.GetUpgradeById(upgradeGuid));
        }

        // Modifiers are appended to both the list and the binder, so loading into a session that
        // already holds modifiers keeps the old ones too.
        foreach (GameplaySessionSaveData.V1.ModifierData modifierData in data.AddedModifiers)
        {
            var modifier = new Modifier();
            modifier.Slot = Game.BuildingService.GetModifierSlot(modifierData.Guid);
            modifier.Categories = modifierData.CategoryTypes.ToList();
            modifier.Value = modifierData.Value;

            Modifiers.Add(modifier);
            Game.ModifiableBinder.AddModifier(modifier);
        }

        // Saved progress only updates research items already present in Researches. Saved entries
        // without a matching item are dropped, so the list must be filled before loading.
        foreach (GameplaySessionSaveData.V1.ResearchData researchData in data.Researches)
        {
            ResearchItem researchItem = Researches.FirstOrDefault(r => r.Researchable.Guid == researchData.Researchable);
            if (researchItem != null)
            {
                researchItem.Progress = researchData.Progress;
                researchItem.UpdateStatus();
            }
        }

        // Age, points and specialities are restored after the per-item UpdateStatus calls; the
        // UpdateResearchesStatus call at the end runs with them in place.
        Age = data.Age;
        ResearchPoints = data.ResearchPoints;
        Specialities = data.Specialities;

        // Each queued Guid is searched across all research data. Unknown Guids are skipped, and
        // the rest are enqueued in saved order.
        foreach (var queueItem in data.ResearchesQueue)
        {
            var researchableItem = Game.Data.ResearchesData.Researchables.SelectMany(rd => rd.Researchables)
                .FirstOrDefault(r => r.Research.Guid == queueItem);
            if (researchableItem != null)
            {
                Game.ResearchService.EnqueueResearch(researchableItem.Research);
            }
        }

        // The record's queue is overwritten with what the service actually holds after enqueueing.
        data.ResearchesQueue = Game.ResearchService.ResearchesQueue.Select(r => r.Researchable.Guid).ToList();

        Game.ResearchService.UpdateResearchesStatus();
    }
}
