/*
 * Holds runtime gameplay state for one lift. Its attendance, capacity, steepness and efficiency
 * figures are derived on each read from the referenced LiftScript, so they follow the lift's
 * current agents, chairs and workers.
 */
using UnityEngine;

public class LiftGameplayData
{
    public bool IsOpen = false;
    public float Length = 0f;
    public float RemainingTimeBeforeDamage = 0;
    public float RemainingTimeEndDamage = 0;

    public LiftDamageData CurrentDamage = null;

    public LiftScript Reference { get; private set; }

    public LiftGameplayData(LiftScript reference)
    {
        Reference = reference;
    }

    /// <summary>
    /// Returns 0 when there is no capacity; otherwise the ratio is clamped to 0..1.
    /// </summary>
    public float CurrentAttendancaRatio
    {
        get
        {
            if (MaxAttendance == 0f)
            {
                return 0f;
            }

            return Mathf.Clamp01(CurrentAttendance / MaxAttendance);
        }
    }

    public float CurrentAttendance
    {
        get
        {
            // Agents handled by the lift, minus those still in the waiting line.
            return Reference.Lift.AgentSystem.AgentHandles.Count - Reference.Lift.AgentSystem.WaitingLineCount;
        }
    }

    public float MaxAttendance
    {
        // Counts half the chairs: 20 chairs with 4 seats give 40.
        get { return Reference.Lift.ChairSystem.Chairs.Count / 2f * Reference.Template.Vehicle.Seats.Length ; }
    }

    public float BaseCapacityPerHour
    {
        get
        {

            int seatCount = Reference.Template.Vehicle.Seats.Length;
            float distanceCoveredPerHour = Reference.RuntimeData.Speed * seatCount;
            // Speed times seats, divided by vehicle spacing: speed 2, 4 seats and spacing 10 give
            // 0.8.
            return distanceCoveredPerHour / Reference.Template.DistanceBetweenVehicles; ;
        }
    }

    public float Steepness
    {
        get
        {
            Vector3 terrainEntry = World.Terrain.Project(Reference.Lift.Parameters.EntryPosition);
            Vector3 terrainExit = World.Terrain.Project(Reference.Lift.Parameters.ExitPosition);

            return DORBEDEX.Unity.Math3D.SlopeAngleDegree(terrainEntry, terrainExit);
        }
    }

    public float EfficiencyRatio
    {
        get
        {
            float speed = WorkerEfficiencyRatio;

            // Damage scales the worker ratio by the share of speed left: a ratio of 0.5 with
            // Slowness 20 gives 0.4.
            if (Reference.GameplayData.CurrentDamage != null)
                speed *= (100 - Reference.GameplayData.CurrentDamage.Slowness) / 100f;

            return speed;
        }
    }

    public float WorkerEfficiencyRatio
    {
        get
        {
            // Returns 1 when RuntimeData.WorkersCount is 0, avoiding a division by zero. Otherwise
            // the ratio is not clamped and can exceed 1.
            if (Reference.RuntimeData.WorkersCount == 0)
                return 1;


            return (float)Reference.Lift.WorkSlots.WorkersCount / (float)Reference.RuntimeData.WorkersCount;
        }
    }
}
