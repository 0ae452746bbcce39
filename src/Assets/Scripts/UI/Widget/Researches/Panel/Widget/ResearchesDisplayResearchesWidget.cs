/*
 * Mirrors the research queue as a pooled list of entry widgets. Awake destroys any existing
 * children and builds the list. Queue, unqueue and finish events each call Recompute, which reuses
 * widgets by index and inflates them with consecutive positions. It then deactivates the leftover
 * widgets and toggles the empty-queue placeholder.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ResearchesDisplayResearchesWidget : MonoBehaviour
{

    [SerializeField] private GameObject m_NoResearchesRoot;
    [SerializeField] private Transform m_DisplayResearchesRoot;
    [SerializeField] private ResearchesDisplayResearchWidget m_DisplayResearchModel;

    #region Monobehaviour
    void Awake()
    {
        Build();
    }

    void Start()
    {
        // Finishing and unqueuing both rebuild the list, since either removes an entry.
        Game.ResearchService.OnReseaerchQueued += OnResearchQueued;
        Game.ResearchService.OnReseaerchUnqueued += OnResearchUnqueue;
        Game.ResearchService.OnResearchFinished += OnResearchUnqueue;
    }

    void OnDestroy()
    {
        Game.ResearchService.OnReseaerchQueued -= OnResearchQueued;
        Game.ResearchService.OnReseaerchUnqueued -= OnResearchUnqueue;
        Game.ResearchService.OnResearchFinished -= OnResearchUnqueue;
    }
    #endregion

    #region Events
    private void OnResearchQueued(AResearchable a_research)
    {
        Recompute();
    }

    private void OnResearchUnqueue(AResearchable a_research)
    {
        Recompute();
    }
    #endregion

    #region Widgets management
    private void Build()
    {
        // Iterating backwards is needed because DestroyImmediate removes the child at once,
        // shifting later indices.
        for (int i = m_DisplayResearchesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_DisplayResearchesRoot.GetChild(i).gameObject);
        }

        // Old references point to destroyed objects, so the pool is emptied before refilling.
        m_widgets.Clear();

        Recompute();
    }

    private void Recompute()
    {
        // Only Researchable entries take a position: a queue [R, other, R] fills widgets 0 and 1
        // with positions 0 and 1.
        int counter = 0;
        for (int i = 0; i < Game.ResearchService.ResearchesQueue.Count; i++)
        {
            if (Game.ResearchService.ResearchesQueue[i].Researchable is Researchable)
            {
                var currentResearchWidget = GetOrCreate(counter);
                currentResearchWidget.gameObject.SetActive(true);
                currentResearchWidget.Inflate(Game.ResearchService.ResearchesQueue[i].Researchable as Researchable, counter);
                ++counter;
            }
        }

        // Surplus widgets are deactivated rather than destroyed, so they can be reused later.
        for (int i = counter; i < m_widgets.Count; i++)
        {
            m_widgets[i].gameObject.SetActive(false);
        }

        // The placeholder depends on the raw queue count, so a queue holding only non-Researchable
        // entries hides it while showing no widget.
        m_NoResearchesRoot.SetActive(Game.ResearchService.ResearchesQueue.Count == 0);
    }

    /// <summary>
    /// Returns the pooled widget at the index, first instantiating every missing widget up to and
    /// including it.
    /// </summary>
    private ResearchesDisplayResearchWidget GetOrCreate(int a_index)
    {
        ResearchesDisplayResearchWidget widget = null;

        // If there is enought widgets in the list
        if (a_index < m_widgets.Count)
        {
            // We gather it
            widget = m_widgets[a_index];
        }
        else
        {
            // We create all widgets until the one we need
            for (int i = m_widgets.Count; i <= a_index; i++)
            {
                var instance = Instantiate(m_DisplayResearchModel, m_DisplayResearchesRoot);
                m_widgets.Add(instance);
            }

            // And gather the one we need a the end  
            widget = m_widgets[a_index];
        }

        return widget;
    }

    private List<ResearchesDisplayResearchWidget> m_widgets = new List<ResearchesDisplayResearchWidget>(); 
    #endregion
}
