/*
 * Maps need flags to array slots, display keys and sort positions, and holds a visitor's
 * satisfaction gauges with one slot per need. Needs are registered and unregistered at runtime,
 * with events raised for listeners. An unregistered slot holds an invalid gauge, so HasNeed and
 * the valid-only loops skip it. The controller also averages the valid gauges into an overall
 * satisfaction, and saves or restores the registered needs' values. Restoring goes through the
 * same clamped Modify path used in play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VisitorNeedsUtils
{
    /// <summary>
    /// Returns the position of the highest set bit by shifting until the value is zero. Examples: 1
    /// gives 0, 4 gives 2, 6 also gives 2, and 0 gives -1.
    /// </summary>
    public static int NeedIndex(EVisitorNeed need)
    {
        int t = (int)need;
        int r = 0;

        while (t > 0)
        {
            t >>= 1;
            r++;
        }

        return r - 1;
    }

    /// <summary>
    /// Adds each enum member whose bits are all set in a_needs, in the order Enum.GetValues returns
    /// them.
    /// </summary>
    public static List<EVisitorNeed> GetNeedsListFromFlags(EVisitorNeed a_needs)
    {
        List<EVisitorNeed> needList = new();

        foreach (EVisitorNeed need in Enum.GetValues(typeof(EVisitorNeed)))
        {
            if (a_needs.HasFlag(need))
                needList.Add(need);
        }

        return needList;
    }

    /// <summary>
    /// Values not listed fall through to the fallback string.
    /// </summary>
    public static string GetNeedNameKey(EVisitorNeed a_type)
    {
        switch (a_type)
        {
            case EVisitorNeed.Challenge: return "VISITOR_NEED_CHALLENGE";
            case EVisitorNeed.Endurance: return "VISITOR_NEED_ENDURANCE";
            case EVisitorNeed.Exploration: return "VISITOR_NEED_EXPLORATION";

            case EVisitorNeed.Energy: return "VISITOR_NEED_ENERGY";
            case EVisitorNeed.Food: return "VISITOR_NEED_FOOD";
            case EVisitorNeed.Heat: return "VISITOR_NEED_HEAT";

            case EVisitorNeed.Security: return "VISITOR_NEED_SECURITY";
            case EVisitorNeed.Frequentation: return "VISITOR_NEED_FREQUENTATION";
            case EVisitorNeed.Attractivness: return "VISITOR_NEED_ATTRACTIVNESS";
        }

        return "NOT IMPLEMENTED";
    }

    /// <summary>
    /// Groups the nine listed needs three to a category, under sport, comfort and environment keys;
    /// other values get the fallback string.
    /// </summary>
    public static string GetNeedCategoryKey(EVisitorNeed a_type)
    {
        switch (a_type)
        {
            case EVisitorNeed.Challenge:
            case EVisitorNeed.Endurance:
            case EVisitorNeed.Exploration:
                return "VISITOR_NEED_SPORT";

            case EVisitorNeed.Energy:
            case EVisitorNeed.Food:
            case EVisitorNeed.Heat:
                return "VISITOR_NEED_COMFORT";

            case EVisitorNeed.Security:
            case EVisitorNeed.Frequentation:
            case EVisitorNeed.Attractivness:
                return "VISITOR_NEED_ENVIRONEMENT";
        }

        return "NOT IMPLEMENTED";
    }

    /// <summary>
    /// Gives a 0–8 sort position in category order; values not listed get -1.
    /// </summary>
    public static int GetNeedCategoryOrder(EVisitorNeed a_type)
    {
        switch (a_type)
        {
            case EVisitorNeed.Challenge: return 0;
            case EVisitorNeed.Endurance: return 1;
            case EVisitorNeed.Exploration: return 2;

            case EVisitorNeed.Energy: return 3;
            case EVisitorNeed.Food: return 4;
            case EVisitorNeed.Heat: return 5;

            case EVisitorNeed.Security: return 6;
            case EVisitorNeed.Frequentation: return 7;
            case EVisitorNeed.Attractivness: return 8;
        }

        return -1;
    }

}

public class VisitorNeedsController
{
    /// <summary>
    /// One slot per need, indexed by NeedIndex. Default slots have Type 0 and so read as invalid
    /// until a need is registered.
    /// </summary>
    private VisitorSatisfactionGauge[] m_needArray;

    public Action<EVisitorNeed, VisitorSatisfactionGauge> OnNeedRegistered;
    public Action<EVisitorNeed, VisitorSatisfactionGauge> OnNeedUnregistered;

    public VisitorSatisfactionGauge[] Needs => m_needArray;

    public VisitorNeedsController()
    {
        int nbEnum = Enum.GetValues(typeof(EVisitorNeed)).Length;
        // NeedIndex of every need passed to this controller must be below this count, since it is
        // used directly as the array index.
        m_needArray = new VisitorSatisfactionGauge[nbEnum];
    }

    /// <summary>
    /// Registering a need that is already valid does nothing. The start value comes from game data
    /// unless a_defaultValue is above -1, so 0 overrides the data but -1 keeps it. The value is
    /// stored unclamped, because the gauge constructor does not clamp.
    /// </summary>
    public void RegisterNeed(EVisitorNeed a_type, float a_defaultValue = -1f)
    {
        if (HasNeed(a_type))
            return;

        float v = Game.Data.VisitorsData.GetNeedStartValue(a_type);

        if (a_defaultValue > -1f)
            v = a_defaultValue;

        VisitorSatisfactionGauge gauge = new(
            a_type: a_type,
            a_name: VisitorNeedsUtils.GetNeedNameKey(a_type),
            a_startValue: v
            );

        m_needArray[VisitorNeedsUtils.NeedIndex(a_type)] = gauge;

        OnNeedRegistered?.Invoke(a_type, gauge);
    }

    public void UnregisterNeed(EVisitorNeed a_type)
    {
        if (!HasNeed(a_type))
            return;

        VisitorSatisfactionGauge gauge = m_needArray[VisitorNeedsUtils.NeedIndex(a_type)];

        // The event fires before the slot is cleared, so handlers still see HasNeed return true
        // for this need.
        OnNeedUnregistered?.Invoke(a_type, gauge);

        m_needArray[VisitorNeedsUtils.NeedIndex(a_type)] = VisitorSatisfactionGauge.Invalid();
    }

    public bool HasNeed(EVisitorNeed a_type)
    {
        return m_needArray[VisitorNeedsUtils.NeedIndex(a_type)].IsValid;
    }

    /// <summary>
    /// Returns a copy of the struct. Changing that copy does not touch the stored gauge, which is
    /// why ModifyNeed works on the array element instead.
    /// </summary>
    public VisitorSatisfactionGauge GetNeed(EVisitorNeed a_type)
    {
        return m_needArray[VisitorNeedsUtils.NeedIndex(a_type)];
    }

    public bool ModifyNeed(EVisitorNeed a_type, float a_value)
    {
        if (!HasNeed(a_type)) return false;

        // Calling Modify on the array element changes the stored struct itself, not a copy.
        m_needArray[VisitorNeedsUtils.NeedIndex(a_type)].Modify(a_value);
        return true;
    }

    public VisitorSatisfactionGauge this[EVisitorNeed need] => GetNeed(need);



    /// <summary>
    /// Averages the values of the valid gauges; for example, Food 60 and Heat 80 give 70.
    /// </summary>
    public float GetSatisfaction()
    {
        float total = 0f;
        float nbNeeds = 0;

        foreach (VisitorSatisfactionGauge need in Needs)
        {
            if (!need.IsValid)
                continue;

            total += need.Value;
            nbNeeds++;
        }

        // With no valid needs this is 0/0, which gives NaN; the next check replaces it with the
        // data default.
        total /= nbNeeds;

        if (nbNeeds == 0)
            total = Game.Data.VisitorsData.NeedsDefautlStartValue;

        return total;
    }


    /// <summary>
    /// Saves only registered needs, as need/value pairs.
    /// </summary>
    public SaveDataBlock GetSaveData()
    {
        VisitorNeedSaveData.V1 v1 = new();

        v1.Needs = new();

        foreach (EVisitorNeed value in Enum.GetValues(typeof(EVisitorNeed)))
        {
            if (!HasNeed(value))
                continue;


            v1.Needs.Add(new VisitorNeedSaveData.V1.NeedData
            {
                need = value,
                value = GetNeed(value).Value,
            });
        }

        return v1.AsDataBlock();
    }

    /// <summary>
    /// Each saved value is applied as a difference from the current one: current 40 and saved 70
    /// gives Modify(30). Needs that are not currently registered are skipped by ModifyNeed, and
    /// results are clamped to 0–100.
    /// </summary>
    public void LoadSaveData(SaveDataBlock a_data)
    {
        VisitorNeedSaveData.V1 v1 = a_data.As<VisitorNeedSaveData.V1>();

        for (int i = 0; i < v1.Needs.Count; ++i)
        {
            this.ModifyNeed(v1.Needs[i].need, v1.Needs[i].value - GetNeed(v1.Needs[i].need).Value);
        }
    }
}
