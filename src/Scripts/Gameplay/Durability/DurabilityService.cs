/*
 * Keeps a list of DurabilityData wrappers, one for each registered durability aspect. Each wrapper
 * tags its owner as a slope, a lift or unknown and lists the repair tasks working on it. Elements
 * come and go through OnElementAdded and OnElementRemoved. Repair tasks claim an element with
 * RegisterWorker and release it with UnregisterWorker. Update wears down only elements that have
 * no repairer. GetDurability chooses, among free elements of one type that need repair, the
 * highest-priority one nearest to a position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORBEDEX;

public class DurabilityService : BaseGameElementService<DurabilityAspect>
{
    #region Internal class

    /// <summary>
    /// The type is decided once, at construction, and never changes afterwards.
    /// </summary>
    public class DurabilityData
    {
        public enum EDurabilityOwnerType
        {
            Slope,
            Lift,
            Unkown
        }


        public DurabilityData(DurabilityAspect a_durabilityAspect)
        {
            DurabilityOwner = a_durabilityAspect;
            Type = EDurabilityOwnerType.Unkown;
            // An owner with no building aspect, or whose controller script is neither a slope nor
            // a lift, stays Unkown.
            BuildingAspect buildingAspect = a_durabilityAspect.Owner.GetAspectOfType<BuildingAspect>();
            if (buildingAspect != null)
            {
                if (buildingAspect.Controller.Script is SlopeScript)
                {
                    Type = EDurabilityOwnerType.Slope;
                    return;
                }
                if (buildingAspect.Controller.Script is LiftScript)
                {
                    Type = EDurabilityOwnerType.Lift;
                    return;
                }
            }
        }

        public EDurabilityOwnerType Type { get; private set; }
        public DurabilityAspect DurabilityOwner { get; private set; }
        /// <summary>
        /// Any entry here marks the element as under repair. While under repair it is skipped by
        /// wear in Update and left out of GetDurability.
        /// </summary>
        public List<ITaskRepair> Repairer = new List<ITaskRepair>();
        public bool IsFree => Repairer.Count == 0;
        public bool IsUnderRepair => Repairer.Count != 0;
        /// <summary>
        /// With the aspect's default intervention value of -1, this is false.
        /// </summary>
        public bool NeedRepair => DurabilityOwner.DurabilityNormalized < DurabilityOwner.InterventionNormalized;
    }

    #endregion

    #region Public

    public override void OnElementAdded(DurabilityAspect element)
    {
        DurabilityData newData = new DurabilityData(element);
        if (!Durabilities.Contains(newData))
        {
            Durabilities.Add(newData);
        }
    }

    public override void OnElementRemoved(DurabilityAspect element)
    {
        // Removes every wrapper for the aspect, so the repairers recorded on it are dropped as
        // well.
        Durabilities.RemoveAll(x => x.DurabilityOwner == element);
    }

    public DurabilityData GetDurabilityData(DurabilityAspect a_aspect)
    {
        // Returns null when the aspect is not registered.
        return Durabilities.Find(x => x.DurabilityOwner == a_aspect);
    }

    /// <summary>
    /// The default type Unkown matches only owners that are neither slopes nor lifts. Returns null
    /// when no registered element qualifies.
    /// </summary>
    public DurabilityAspect GetDurability(Vector3 a_position, DurabilityData.EDurabilityOwnerType a_type = DurabilityData.EDurabilityOwnerType.Unkown)
    {
        DurabilityAspect durabilityAspect = null;
        if (Durabilities.Count > 0)
        {
            List<DurabilityData> durabilityData = Durabilities.FindAll(x => x.NeedRepair && x.IsFree && x.Type == a_type);
            if (durabilityData.Count > 0)
            {
                durabilityData = Durabilities.FindAll(x => x.NeedRepair && x.IsFree && x.Type == a_type).OrderByDescending(x => x.DurabilityOwner.Priority).ToList();
                // Keeps only the candidates tied at the top priority. For example, priorities 3, 3
                // and 1 leave the two at 3.
                durabilityData = durabilityData.FindAll(x => x.DurabilityOwner.Priority == durabilityData[0].DurabilityOwner.Priority);
                int indexTmp = 0;
                float minDistanceTmp = float.MaxValue;
                for (int i = 0; i < durabilityData.Count; ++i)
                {
                    // Distance is measured from the building's transform, or for a slope from the
                    // terrain point under the start of its control curve.
                    Vector3 durabilityPosition = durabilityData[i].DurabilityOwner.Owner.GetAspectOfType<BuildingAspect>().Controller.gameObject.transform.position;

                    if (durabilityData[i].DurabilityOwner.Owner.GetAspectOfType<BuildingAspect>().Controller.Script is SlopeScript)
                    {
                        durabilityPosition = World.Terrain.GetExactPositionAt((durabilityData[i].DurabilityOwner.Owner.GetAspectOfType<BuildingAspect>().Controller.Script as SlopeScript).Slope.ControlCurve.GetAtTime(0f));
                    }

                    float distance = Vector3.Distance(a_position, durabilityPosition);
                    // Strict less-than keeps the earlier candidate when two are at equal distance.
                    if (distance < minDistanceTmp)
                    {
                        minDistanceTmp = distance;
                        indexTmp = i;
                    }
                }
                durabilityAspect = durabilityData[indexTmp].DurabilityOwner;
            }
        }
        return durabilityAspect;
    }

    public void Update(float a_gameDeltaTime)
    {
        // Elements with at least one repairer do not lose durability while they are being
        // repaired.
        foreach (DurabilityData durability in Durabilities)
        {
            if (!durability.IsUnderRepair)
            { durability.DurabilityOwner.Update(Game.GameTimeHours.Elapsed); }
        }
    }

    /// <summary>
    /// Logs an error and returns false when the aspect is not registered. Otherwise it appends the
    /// task even if it is already listed, so a task registered twice stays listed until it has been
    /// unregistered twice.
    /// </summary>
    public bool RegisterWorker(DurabilityAspect a_element, ITaskRepair a_builder)
    {
        DurabilityData data = Durabilities.Find(x => x.DurabilityOwner == a_element);
        if (data == null)
        {
            Debug.LogError($"Durability {a_element.Owner.Name} is not avaible on free durability owner list. Please, check order of function execution on DurabilityService");
            return false;
        }
        data.Repairer.Add(a_builder);
        return true;
    }

    public bool UnregisterWorker(DurabilityAspect a_element, ITaskRepair a_builder)
    {
        DurabilityData data = Durabilities.Find(x => x.DurabilityOwner == a_element);
        if (data == null)
        {
            return false;
        }
        // List.Remove drops only the first matching entry. The method returns true even when the
        // task was not listed.
        data.Repairer.Remove(a_builder);
        return true;
    }
    #endregion

    #region Privates
    private List<DurabilityData> Durabilities = new List<DurabilityData>();

    #endregion

}
