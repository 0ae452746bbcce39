/*
 * Holds the tunable numbers for the demo game mode in one inspector-edited asset, which the
 * gameplay controller reads through Game.DemoData. Besides plain settings it answers three
 * lookups: the satisfaction needed for an unlock tier, the visitor cap for a profile, and the
 * spawn coefficients for a profile at a given satisfaction. Per-profile dictionaries and
 * coefficient arrays are stored by the Odin serializer, because Unity's own serializer cannot
 * store dictionaries.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/DemoData")]
public class DemoGameData : SerializedScriptableObject
{
    #region Time
    [TitleGroup("Time")]
    public int StartHour;
    public int EndHour;
    [Tooltip("When bias is close to one, more satisfaction will be need to reach a certain visitor target count")]
    [UnityEngine.Range(0f, 1f)]
    public float VisitorCountBias;
    #endregion
    
    #region Reputation
    [TitleGroup("Reputation")]
    public float MaxProfileSatisfactionForReputation = 90;
    #endregion

    #region Notifications

    [TitleGroup("Notification")]
    [SuffixLabel("%", false)]
    public float MinReputationForNotification = 80;
    [SuffixLabel("visitors", false)]
    public float MinFrequentationForNotification = 80;
    [SuffixLabel("profiles", false)]
    public int MinProfilesCountForNotification = 6;
    #endregion

    #region Happiness
    [TitleGroup("Happiness")]
    public int MinProfileHappiness = -3;
    public int MaxProfileHappiness = 6;
    public int HistoryDurationForHappinessInDays = 10;
    #endregion

    #region Visitor

    [TitleGroup("Visitors")]
    public float VisitorStayTimeInDays = 2;
    public float VisitorBaseEneregy = 100;
    public float VisitorBaseSatisfaction = 45;
    #endregion

    #region Profil
    [TitleGroup("Profile")]
    public int ProfileUnlockTier1SatisfactionNeeded = 45;
    public int ProfileUnlockTier2SatisfactionNeeded = 75;
    public int ProfileUnlockTier3SatisfactionNeeded = 90;
    public int ProfileUnlockTiersVisitorsNeeded = 1;
    /// <summary>
    /// Returns the threshold for tier 1, 2 or 3; any other index, such as 0 or 4, yields
    /// int.MaxValue, so a check that satisfaction reaches the threshold can never pass for it. With
    /// the defaults, index 2 returns 75.
    /// </summary>
    public int GetUnlockedTierSatisfactionNeeded(int a_index)
    {
        switch(a_index)
        {
            case 1:
                return ProfileUnlockTier1SatisfactionNeeded;
            case 2:
                return ProfileUnlockTier2SatisfactionNeeded;
            case 3:
                return ProfileUnlockTier3SatisfactionNeeded;
        }
        return int.MaxValue;
    }
    #endregion

    #region Visitors - Spawn 
    public class SpawData
    {
        [SuffixLabel("visitors",false)]
        public int VisitorCount;
        [SuffixLabel("hours",false)]
        public float Countdown;
    }
    /// <summary>
    /// SpawnTargetDuration passes MinSpawn and MaxSpawn to Unit.MapClamped, with visitor counts as
    /// the input range and countdowns as the output range, so with the defaults 2 pending visitors
    /// wait 0.5 hours and 10 wait 0.1 hours.
    /// </summary>
    [TitleGroup("Visitors - Spawn")]
    public SpawData MinSpawn = new SpawData()
    {
        Countdown = 0.5f,
        VisitorCount = 2,
    };
    public SpawData MaxSpawn = new SpawData()
    {
        Countdown = 0.1f,
        VisitorCount = 10,
    };
    [Tooltip("How many visitor will replace the ones that leaves when there is only a few visitors")]
    public float PositiveReplacementRateMin = 1.6f;
    [Tooltip("How many visitor will replace the ones that leaves when there is a large number of visitors")]
    public float PositiveReplacementRateMax = 1.15f;
    [Tooltip("How many visitor will replace the ones that leaves when the satisfaction is too low")]
    public float NegativeReplacementRate = 0.6f;
    #endregion
    [TitleGroup("Visitors - Spawn - Visitor Count")]
    public float SatisfactionForMinVisitorCount = 45;
    public float SatisfactionForMaxVisitorCount = 85;
    #region Profils 
    [TitleGroup("Profiles")]
    [SuffixLabel("visitors / profile", false, Overlay = true)]
    public int MinVisitorPerProfile = 5;
    [SuffixLabel("visitors / profile", false, Overlay = true)]
    public int MaxVisitorsPerProfile = 250;
    [OdinSerialize]
    [NonSerialized]
    [SuffixLabel("visitors", false)]
    public Dictionary<VisitorProfile, int> MaxVisitorsPerProfileSpecific = new Dictionary<VisitorProfile, int>();
    /// <summary>
    /// Returns the per-profile override when one exists, otherwise the shared cap, which is 250 by
    /// default.
    /// </summary>
    public int GetVisitorsMax(VisitorProfile a_profile)
    {
        if(MaxVisitorsPerProfileSpecific.ContainsKey(a_profile))
        {
            return MaxVisitorsPerProfileSpecific[a_profile];
        }
        return MaxVisitorsPerProfile;
    }

    [OdinSerialize]
    [NonSerialized]
    public ASpawnCoefs[] VisitorCoefs = new ASpawnCoefs[0];
    [OdinSerialize]
    [NonSerialized]
    public Dictionary<VisitorProfile, ASpawnCoefs[]> VisitorSpawnCoefs = new Dictionary<VisitorProfile, ASpawnCoefs[]>();

    /// <summary>
    /// Uses the profile's own array when one is registered, else the shared VisitorCoefs, and
    /// returns the SpawnRate of the first element whose IsValid is true, so array order sets
    /// priority. If no element is valid the result is an empty array, and a profile registered with
    /// an empty array gets that result too instead of falling back to VisitorCoefs.
    /// </summary>
    public float[] GetCurrentVisitorSpawnCoef(VisitorProfile a_profile, int a_currentSatisfaction)
    {
        float[] coefs = new float[0];

        ASpawnCoefs[] availableCoefs = new ASpawnCoefs[0];
        if (VisitorSpawnCoefs.ContainsKey(a_profile))
        {
            availableCoefs = VisitorSpawnCoefs[a_profile];
        }
        else
        {
            availableCoefs = VisitorCoefs;
        }

        foreach (var coef in availableCoefs)
        {
            if(coef.IsValid())
            {
                coefs = coef.SpawnRate(a_currentSatisfaction);
                break;
            }
        }
        return coefs;
    }
    #endregion

    #region Workforce
    [TitleGroup("Workforce")]
    [SuffixLabel("workers", false, Overlay = true)]
    public float StartingWorkerCount = 4;
    [SuffixLabel("hours in game", false, Overlay = true)]
    public float CountdownWorkerSpawn = 5;
    [SuffixLabel("workers / profile", false, Overlay = true)]
    public int MaxWorkersPerProfile = 20;
    #endregion
}
