/*
 * Converts a count of playable hours into days, hour and minute, where each day spans only
 * DayStartHour to DayEndHour.
 */
using UnityEngine;

public class GameDateMapping
{
    public int DayStartHour;
    public int DayEndHour;


    public int DayLengthInHours => DayEndHour - DayStartHour;

    public GameDate GetDate(float totalHours)
    {
        GameDate d = new GameDate();

        // Example: with hours 8 to 18 (10-hour days), 25.5 hours gives Days 2, Hour 5 and then 13,
        // and Minute 30.
        d.Days = Mathf.FloorToInt(totalHours / DayLengthInHours);

        d.Hour = Mathf.FloorToInt(totalHours - d.Days * DayLengthInHours);
        d.Minute = Mathf.FloorToInt((totalHours - d.Days * DayLengthInHours - d.Hour) * 60);

        d.Hour += DayStartHour;

        return d;
    }

    public float GetFractionOfDay(float hours)
    {
        return hours / DayLengthInHours;
    }
}
