/*
 * Moves lift chairs around a closed cable loop. Each chair's Time runs from 0 to 1: the first half
 * maps onto the uphill cable polyline and the second half onto the downhill one, by horizontal
 * distance. The constructor measures both polylines and then builds evenly spaced chairs. Update
 * moves every chair forward and raises OnChairArriveUphill when Time crosses 0.5 and
 * OnChairBeginUphill when it wraps past 1. It then places and turns each chair on its current
 * segment and can start a tower sound as a chair nears a tower.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using DORBEDEX;
using DORBEDEX.Unity;
using UnityEngine;

[Serializable]
public class LiftChairSystem
{
    float m_uphillLength;
    float m_downHillLength;

    LiftComponent m_liftComponent;
    public event Action<LiftChairData> OnChairBeginUphill;
    public event Action<LiftChairData> OnChairArriveUphill;

    /// <summary>
    /// Cumulative horizontal distance from the first cable point to each point; entry 0 is 0.
    /// </summary>
    List<float> m_uphillPartialDistances;
    List<float> m_downhillPartialDistances;

    public List<LiftChairData> Chairs = new List<LiftChairData>();
    /// <summary>
    /// Cable point indices set from outside; Update plays tower audio only for the towers at these
    /// indices.
    /// </summary>
    public int ClosestTowerUp { get => closestTowerUp; set => closestTowerUp = value; }
    public int ClosestTowerDown { get => closestTowerDown; set => closestTowerDown = value; }

    private int closestTowerUp;
    private int closestTowerDown;

    /// <summary>
    /// One controller per direction, re-anchored to each tower a chair passes.
    /// </summary>
    private AudioGameObjectController m_audioGameObjectControllerUphillTower;
    private AudioGameObjectController m_audioGameObjectControllerDownhillTower;
    public LiftChairSystem(LiftComponent liftComponent)
    {
        m_liftComponent = liftComponent;

        m_audioGameObjectControllerUphillTower = new AudioGameObjectController();
        m_audioGameObjectControllerDownhillTower = new AudioGameObjectController();
        string audioEvent = "event:/IGS_Ski_lift_Tower";
        m_audioGameObjectControllerUphillTower.Event = audioEvent; 
        m_audioGameObjectControllerDownhillTower.Event = audioEvent;

        // Order matters: CreateChairs divides the lengths computed here.
        ComputePartialDistances();
        CreateChairs();
    }

    public void RestoreState(List<float> chairTimes)
    {
        // Saved times apply only when the chair count matches; otherwise the evenly spaced times
        // from CreateChairs stay.
        if(chairTimes.Count == Chairs.Count)
        {
            for (int i = 0; i < Chairs.Count; i++)
            {
                Chairs[i].Time = chairTimes[i];
            }
        }
        // Runs Update once so that each chair is placed on the cable for its current time.
        Update(0);
    }

    /// <summary>
    /// Uses horizontal (x, z) distances, so height does not add length. E.g. points at (0,0),
    /// (30,40) and (30,100) give [0, 50, 110] and a length of 110. Each list needs at least one
    /// point, or Last throws.
    /// </summary>
    void ComputePartialDistances()
    {
        m_uphillPartialDistances = new List<float>();
        m_uphillPartialDistances.Add(0);
        for (int i = 1; i < m_liftComponent.UphillCablePoint.Count; i++)
        {
            float curLength = m_uphillPartialDistances[i - 1] +
                Vector2.Distance(m_liftComponent.UphillCablePoint[i].position.ToHorizontal(),
                            m_liftComponent.UphillCablePoint[i - 1].position.ToHorizontal());
            m_uphillPartialDistances.Add(curLength);
        }

        m_downhillPartialDistances = new List<float>();
        m_downhillPartialDistances.Add(0);
        for (int i = 1; i < m_liftComponent.DownCablehillPoints.Count; i++)
        {
            float curLength = m_downhillPartialDistances[i - 1] +
                Vector2.Distance(m_liftComponent.DownCablehillPoints[i].position.ToHorizontal(),
                            m_liftComponent.DownCablehillPoints[i - 1].position.ToHorizontal());
            m_downhillPartialDistances.Add(curLength);
        }

        m_uphillLength = m_uphillPartialDistances.Last();
        m_downHillLength = m_downhillPartialDistances.Last();
    }

    public void CreateChairs()
    {
        var newChairs = new List<LiftChairData>();

        LiftChairComponent chairBasePrefab = m_liftComponent.Lift.Template.Vehicle;

        // Truncated: a loop of 220 with 25 between vehicles gives 8 chairs, and a loop shorter
        // than the spacing gives none.
        int chairCount = (int)((m_uphillLength + m_downHillLength) / m_liftComponent.Lift.Template.DistanceBetweenVehicles);
        int i = 0;
        for (; i < chairCount; ++i)
        {
            LiftChairComponent chairCmp = null;
            LiftChairData chair = null;

            // Chairs that already exist keep their component, Time and seat targets.
            if (i < Chairs.Count)
            {
                chair = Chairs[i];
                chairCmp = chair.Component;
            }
            else
            {
                chairCmp = UnityEngine.Object.Instantiate(chairBasePrefab);
                chairCmp.transform.parent = m_liftComponent.ChairObject.transform;
                // Sized to the prefab's seats so that the attachment targets can index it by seat.
                chairCmp.SeatTaken = new bool[chairCmp.Seats.Length];

                chair = new LiftChairData();
                chair.Component = chairCmp;
                chair.Index = i;
                chair.Capacity = chairCmp.Seats.Length;
                // Spreads new chairs evenly: with 8 chairs, chair 3 starts at 0.375.
                chair.Time = (float)i / chairCount;
                chair.AttachementTargets = new IAgentAttachementTarget[chair.Capacity];

                for(int j = 0; j < chair.Capacity; ++j)
                {
                    // Ground lifts use targets that tilt riders to the terrain; the others pin
                    // riders to the chair seat.
                    if(m_liftComponent.Lift.Template.IsGroundLift)
                        chair.AttachementTargets[j] = new SurfaceLiftAttachementTarget(chairCmp, j);
                    else
                        chair.AttachementTargets[j] = new LiftChairAttachementTarget(chairCmp, j);
                }
            }

            newChairs.Add(chair);
        }

        // Here i equals chairCount, so each surplus chair is passed to OnChairArriveUphill before
        // the list is replaced; with no subscriber, surplus chairs are simply left out.
        if(OnChairArriveUphill != null)
        {
            for (; i < Chairs.Count; ++i)
            {
                OnChairArriveUphill.Invoke(Chairs[i]);
            }
        }

        Chairs = newChairs;
    }

    public void Update(float delta)
    {
        float towerLength = m_liftComponent.Lift.Template.TowerSheavesLength;
        float towerAudioOffset = m_liftComponent.Lift.Template.TowerAudioTriggerOffset;
        float speedMpS = m_liftComponent.Lift.GameplayData.EfficiencyRatio
                       * m_liftComponent.Lift.RuntimeData.Speed;
        // Time a chair spends on the tower sheaves at the current speed, sent to the sound as
        // ChairTimeOnTower; e.g. a length of 6 at speed 3 gives 2.
        float towerOverlapTime = towerLength / speedMpS;

        foreach (LiftChairData liftChair in Chairs)
        {
            // Fraction of the loop moved in this step, the same for every chair; e.g. speed 5 on a
            // loop of 1000 with 2 elapsed gives 0.01.
            float diff = speedMpS / (m_uphillLength + m_downHillLength) * Game.GameTimeHours.Elapsed;
            float old = liftChair.Time;
            float n = liftChair.Time + diff;

            // The crossing tests use the unwrapped sum, so 0.48 + 0.05 = 0.53 fires once.
            if(liftChair.Time < 0.5f && n >= 0.5f && OnChairArriveUphill != null)
                OnChairArriveUphill.Invoke(liftChair);

            // Reaching 1 means the chair is back at the start of the uphill run; e.g. 0.98 + 0.05
            // = 1.03 fires here and wraps to 0.03 below.
            if (liftChair.Time < 1.0f && n >= 1.0f && OnChairBeginUphill != null)
                OnChairBeginUphill.Invoke(liftChair);

            liftChair.Time = (liftChair.Time + diff) % 1;

            if (liftChair.Time < 0.5f)
            {
                // Time 0 to 0.5 maps linearly onto 0 to the uphill length; e.g. Time 0.25 with a
                // length of 110 gives 55. The old time is mapped the same way for the audio test.
                float distAlongPath = MathHelper.Map(0f, 0.5f, 0f, m_uphillLength, liftChair.Time);
                float distAlongPathOld = MathHelper.Map(0f, 0.5f, 0f, m_uphillLength, old);

                for(int i = 1; i < m_uphillPartialDistances.Count; ++i)
                {
                    // The first cumulative distance at or beyond the chair picks the segment: 55
                    // falls in segment 1→2 (50 to 110), with lerp (55 - 50) / 60 ≈ 0.083.
                    if (distAlongPath <= m_uphillPartialDistances[i])
                    {
                        float normalizedLerp = MathHelper.Map(
                            m_uphillPartialDistances[i - 1],
                            m_uphillPartialDistances[i],
                            0.0f, 1.0f, distAlongPath);
                        // The position is interpolated in 3D between the cable points, so height
                        // follows the cable even though distances are horizontal.
                        var pos = Vector3.Lerp(
                            m_liftComponent.UphillCablePoint[i - 1].transform.position,
                            m_liftComponent.UphillCablePoint[i].transform.position,
                            normalizedLerp);
                        liftChair.Component.transform.position = pos;
                        var direction = m_liftComponent.UphillCablePoint[i].transform.position - 
                            m_liftComponent.UphillCablePoint[i - 1].transform.position;
                        // A yaw of -atan2(z, x) about up turns the chair's local +X to the
                        // segment's horizontal direction.
                        var radAngle = -Mathf.Atan2(direction.z, direction.x);
                        liftChair.Component.transform.rotation = Quaternion.AngleAxis(radAngle * Mathf.Rad2Deg, Vector3.up);
                        
                        // This is positive while the chair is more than TowerAudioTriggerOffset
                        // before point i; a sign flip between the old and new values marks the
                        // trigger crossing.
                        float remainingDistAlongPath = m_uphillPartialDistances[i] - towerAudioOffset - distAlongPath;
                        float remainingDistAlongPathOld = m_uphillPartialDistances[i] - towerAudioOffset - distAlongPathOld;

                        // Only interior cable points count as towers, and only the closest ones
                        // sound.
                        if (remainingDistAlongPath < 0
                            && remainingDistAlongPathOld > 0
                            && i > 0
                            && i < m_uphillPartialDistances.Count - 1
                            && (closestTowerUp == i || closestTowerDown == i))
                        {
                            var towerEmitter = m_liftComponent.UphillCablePoint[i].parent.GetComponent<LiftTowerAudioComponent>();
                            if(towerEmitter != null)
                            {
                                m_audioGameObjectControllerUphillTower.GameObject = towerEmitter.EmitterAnchor;
                                m_audioGameObjectControllerUphillTower.PrepareInstance();
                                m_audioGameObjectControllerUphillTower.SetParameter("ChairTimeOnTower", towerOverlapTime);
                                // The sound is prepared for each crossing but started only while
                                // the lift is open.
                                if (m_liftComponent.Lift.GameplayData.IsOpen)
                                {
                                    m_audioGameObjectControllerUphillTower.StartInstance();
                                }
                            }
                            Core.Debug["Audio/Lift"].Log.Write("Audio event length : " + towerOverlapTime); // (debug)
                            Core.Debug["Audio/Lift"].Log.Write("Play - i = " + i + " / " + (m_uphillPartialDistances.Count - 1)); // (debug)
                        }

                        // Only the segment that holds the chair is used.
                        break;
                    }
                }
            }

            if(liftChair.Time >= 0.5f)
            {
                // Time 0.5 to 1 maps onto the downhill polyline; e.g. Time 0.75 is halfway along
                // it.
                float distAlongPath = MathHelper.Map(0.5f, 1f, 0.0f, m_downHillLength, liftChair.Time);
                float distAlongPathOld = MathHelper.Map(0.5f, 1f, 0.0f, m_downHillLength, old);

                bool needPlaying = false;

                for(int i = 1; i < m_downhillPartialDistances.Count; ++i)
                {
                    if (distAlongPath <= m_downhillPartialDistances[i])
                    {
                        float normalizedLerp = MathHelper.Map(
                            m_downhillPartialDistances[i - 1],
                            m_downhillPartialDistances[i],
                            0.0f, 1.0f, distAlongPath);
                        var pos = Vector3.Lerp(
                            m_liftComponent.DownCablehillPoints[i - 1].transform.position,
                            m_liftComponent.DownCablehillPoints[i].transform.position,
                            normalizedLerp);
                        liftChair.Component.transform.position = pos;
                        var direction = m_liftComponent.DownCablehillPoints[i].transform.position
                                      - m_liftComponent.DownCablehillPoints[i - 1].transform.position;
                        var radAngle = -Mathf.Atan2(direction.z, direction.x);
                        liftChair.Component.transform.rotation = Quaternion.AngleAxis(radAngle * Mathf.Rad2Deg, Vector3.up);
                        

                        float remainingDistAlongPath = m_downhillPartialDistances[i] - towerAudioOffset - distAlongPath;
                        float remainingDistAlongPathOld = m_downhillPartialDistances[i] - towerAudioOffset - distAlongPathOld;

                        if (remainingDistAlongPath < 0
                            && remainingDistAlongPathOld > 0
                            && i > 0
                            && i < m_uphillPartialDistances.Count - 1
                            && (closestTowerUp == m_uphillPartialDistances.Count - 1 - i || closestTowerDown == m_uphillPartialDistances.Count - 1 - i)
                            && needPlaying)
                        {
                            var towerEmitter = m_liftComponent.DownCablehillPoints[i].parent.GetComponent<LiftTowerAudioComponent>();
                            if (towerEmitter != null)
                            {
                                m_audioGameObjectControllerDownhillTower.GameObject = towerEmitter.EmitterAnchor;
                                m_audioGameObjectControllerDownhillTower.PrepareInstance();
                                m_audioGameObjectControllerDownhillTower.SetParameter("ChairTimeOnTower", towerOverlapTime);
                                if (m_liftComponent.Lift.GameplayData.IsOpen)
                                {
                                    m_audioGameObjectControllerDownhillTower.StartInstance();
                                }
                            }
                        }

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a new list of the chairs with Time below 0.5, in Chairs order.
    /// </summary>
    public List<LiftChairData> GetChairsUphill()
    {
        var liftChairs = new List<LiftChairData>();

        foreach(var c in Chairs)
        {
            if (c.Time < 0.5f)
                liftChairs.Add(c);
        }

        return liftChairs;
    }

    /// <summary>
    /// Only raises OnChairArriveUphill for every chair; the Chairs list itself is unchanged.
    /// </summary>
    public void Destroy()
    {
        foreach(var c in Chairs)
        {
            if(OnChairArriveUphill != null)
                OnChairArriveUphill.Invoke(c);
        }
    }
}
