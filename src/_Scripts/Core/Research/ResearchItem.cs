/*
 * Runtime research state for one researchable: its status, accumulated progress and assigned
 * researchers. UpdateStatus derives the status from completion, the researchable's availability
 * and whether the item is in the service's queue. Every status assignment notifies
 * OnStatusChanged.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using static ResearchItem;

[Serializable]
public class ResearchItem
{
    public enum EResearchStatus
    {
        Locked,
        Unlocked,
        Started,
        Finished
    }


    public AResearchable Researchable { get; private set; }
    private EResearchStatus m_status;

    public List<ITaskResearch> Researchers = new List<ITaskResearch>();

    public float Progress = 0.0f;
    public EResearchStatus Status 
    {
        get { return m_status; }

        // The event fires on every assignment, even when the status is unchanged; the
        // constructor's Locked assignment notifies nobody because no handler is attached yet.
        set
        {
            EResearchStatus previousStatus = m_status;
            m_status = value;

            if(OnStatusChanged != null)
            {
                OnStatusChanged(previousStatus, m_status);
            }
        }
    }

    public bool IsComplete
    {
        get
        {
            // A missing researchable counts as complete, so UpdateStatus marks the item Finished
            // without reading Cost.
            if (Researchable == null)
                return true;

            return ProgressNormalized >= 1.0f;
        }
    }

    public float ProgressNormalized
    {
        get
        {
            // For example, Progress 30 against Cost 120 gives 0.25; progress beyond the cost
            // clamps to 1.
            return Mathf.Clamp01(Progress / Researchable.Cost);
        }
    }

    public ResearchItem(AResearchable a_research)
    {
        Researchable = a_research;
        Status = EResearchStatus.Locked;
    }

    public void UpdateStatus()
    {
        if(IsComplete)
        {
            Status = EResearchStatus.Finished;
        } else
        {
            if(Researchable.IsAvaibled)
            {
                if (Game.ResearchService.ResearchesQueue.Contains(this))
                    Status = EResearchStatus.Started;
                else
                    Status = EResearchStatus.Unlocked;
            }
            else
            {
                Status = EResearchStatus.Locked;
            }
        }
        
    }

    public System.Action<EResearchStatus, EResearchStatus> OnStatusChanged;
}
