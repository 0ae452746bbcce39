/*
 * Displays one age of the research tree. Inflate stores the age and every research category, gets
 * the age's ResearchItem, subscribes to its status changes, rewires the two buttons and calls
 * Build. Build spawns a node widget for each research whose Age matches and sizes the layout
 * element to fit the grid they occupy. UpdateStatus shows the group of transforms that matches the
 * current status and runs again on each status change. Update copies the session's research points
 * into the locked slider every frame. The start button finishes the age at once and opens the
 * specialities screen if no speciality has been chosen for this age.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class ResearchesResearchableAgeWidget : SerializedMonoBehaviour
{
    #region Fields

    /// <summary>
    /// The x component is added to every research column as a leading offset, and the y component
    /// is added once after the largest column to leave trailing cells.
    /// </summary>
    [SerializeField]
    Vector2 m_HorizontalMarges = new Vector2(0f, 0f);
    /// <summary>
    /// Same scheme as the horizontal margins, applied to research lines and the layout height.
    /// </summary>
    [SerializeField]
    Vector2 m_VerticalMarges = new Vector2(0f, 0f);

    [Header("General")]
    [SerializeField]
    Button m_StartResearchButton;
    [SerializeField]
    Button m_StartSpecialitesButton;
    /// <summary>
    /// UpdateStatus hides all four layout lists, then re-enables only the list that GetLayout picks
    /// for the current status.
    /// </summary>
    [SerializeField]
    List<Transform> m_LayoutLocked;
    [SerializeField]
    List<Transform> m_LayoutUnlocked;
    [SerializeField]
    List<Transform> m_LayoutAvailable;
    [SerializeField]
    List<Transform> m_LayoutFinished;
    [SerializeField]
    GameObject m_AgeModelWidget;
    [SerializeField]
    SpecialitiesScreen m_SpecialitiesScreenModel;

    [Header("Researches")]
    [SerializeField]
    LayoutElement m_Layout;
    [SerializeField]
    Transform m_ResearchesBlocRoot;
    [SerializeField]
    ResearchesResearchableResearchWidget m_ResearchBlocModel;

    [Header("Locked")]
    [SerializeField]
    Slider m_LockedProgressSlider;

    /// <summary>
    /// Node widgets from the latest Build; cleared and refilled on every rebuild.
    /// </summary>
    List<ResearchesResearchableResearchWidget> m_researches = new List<ResearchesResearchableResearchWidget>();

    #endregion

    #region Properties

    public ResearchableAge ResearchableAge { get; private set; }

    public ResearchItem ResearchItem { get; private set; }

    public TechTreeData.ResearchesData[] Researches { get; private set; }

    public IReadOnlyList<ResearchesResearchableResearchWidget> ResearcheWidgets { get { return m_researches.AsReadOnly(); } }

    #endregion

    #region Functions

    public void Inflate(ResearchableAge a_age)
    {
        ResearchableAge = a_age;
        // Holds every category; Build keeps only the researches of this age.
        Researches = Game.Data.ResearchesData.Researchables.ToArray();
        ResearchItem = Game.ResearchService.GetOrCreateResearchItem(a_age);
        ResearchItem.OnStatusChanged += OnStatusChanged;

        // Clearing listeners first keeps repeated Inflate calls from stacking handlers on the
        // buttons.
        m_StartResearchButton.onClick.RemoveAllListeners();
        m_StartResearchButton.onClick.AddListener(OnStartAgeSelected);

        m_StartSpecialitesButton.onClick.RemoveAllListeners();
        m_StartSpecialitesButton.onClick.AddListener(OnStartSpecialitiesSelected);

        Build();
    }

    void Build()
    {
        // The slider's maximum is the age's point threshold, and UpdateProgression writes its
        // value every frame.
        m_LockedProgressSlider.maxValue = ResearchableAge.ResearchPointsCondition;

		// Walks the children from last to first because each immediate destroy removes a child, so
		// a forward index would skip siblings.
		for (int i = m_ResearchesBlocRoot.childCount - 1; i >= 0; --i)
			GameObject.DestroyImmediate(m_ResearchesBlocRoot.GetChild(i).gameObject);

		m_researches.Clear();

		// Starts at float.MinValue so the first matching research sets the maximum.
		Vector2 maxPosition = new Vector2(float.MinValue, float.MinValue);

		foreach (var researchData in Researches)
		{
			for (int i = 0; i < researchData.Researchables.Count; i++)
			{
				if (researchData.Researchables[i].Research.Age == ResearchableAge.Age)
				{
					ResearchesResearchableResearchWidget researchWidget = CreateResearchWidget(researchData.Researchables[i]);

					maxPosition.x = Mathf.Max(researchData.Researchables[i].Position.Column + m_HorizontalMarges.x, maxPosition.x);
					maxPosition.y = Mathf.Max(researchData.Researchables[i].Position.Line + m_VerticalMarges.x, maxPosition.y);

					m_researches.Add(researchWidget);
				}
			}
		}

		maxPosition.x += m_HorizontalMarges.y;
		maxPosition.y += m_VerticalMarges.y;

        // Both preferred and min sizes are set so the parent layout cannot shrink the area below
        // the grid.
        m_Layout.preferredWidth = m_Layout.minWidth = ScreenResearches.GridSizeComputer((int)maxPosition.x);
        m_Layout.preferredHeight = m_Layout.minHeight = ScreenResearches.GridSizeComputer((int)maxPosition.y);

        UpdateStatus();
	}

	ResearchesResearchableResearchWidget CreateResearchWidget(TechTreeData.ResearchData a_research)
    {
		ResearchesResearchableResearchWidget researchWidget = Instantiate(m_ResearchBlocModel, m_ResearchesBlocRoot);
		researchWidget.Inflate(a_research.Research);
        // The margin is cast to int before the column is added, and y is negated so that higher
        // line numbers sit lower on screen.
        researchWidget.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(ScreenResearches.GridSizeComputer((int)m_HorizontalMarges.x + a_research.Position.Column),
		                                                                                      -1f * ScreenResearches.GridSizeComputer((int)m_VerticalMarges.x + a_research.Position.Line));
		return researchWidget;
    }

	void OnDestroy()
    {
        // Inflate may never have run, leaving ResearchItem null.
        if (ResearchItem != null)
        {
            ResearchItem.OnStatusChanged -= OnStatusChanged;
        }
    }

    void OnStatusChanged(ResearchItem.EResearchStatus a_oldStatus, ResearchItem.EResearchStatus a_newStatus)
    {
        UpdateStatus();
    }

    void Update()
    {
        UpdateProgression();
    }

    void UpdateStatus()
    {
        m_AgeModelWidget.gameObject.SetActive(ResearchableAge.ResearchPointsCondition > 0);

        foreach (var layout in m_LayoutLocked)
            layout.gameObject.SetActive(false);

        foreach (var layout in m_LayoutUnlocked)
            layout.gameObject.SetActive(false);

        foreach (var layout in m_LayoutAvailable)
            layout.gameObject.SetActive(false);

        foreach (var layout in m_LayoutFinished)
            layout.gameObject.SetActive(false);

        foreach (var layout in GetLayout(ResearchItem.Status))
        {
            layout.gameObject.SetActive(ResearchableAge.ResearchPointsCondition > 0);
        }
    }

    List<Transform> GetLayout(ResearchItem.EResearchStatus a_status)
    {
        switch (a_status)
        {
            case ResearchItem.EResearchStatus.Locked: return m_LayoutLocked;
            case ResearchItem.EResearchStatus.Unlocked: return m_LayoutUnlocked;
            // Started reuses the unlocked layout.
            case ResearchItem.EResearchStatus.Started: return m_LayoutUnlocked;
            // A finished age shows the finished layout once a speciality has been unlocked for it,
            // and the available layout until then.
            case ResearchItem.EResearchStatus.Finished:
            {
                if (Game.ResearchService.HasAlreadyUnlockSpecialityForAge(ResearchableAge.Age))
                {
                    return m_LayoutFinished;
                }

                return m_LayoutAvailable;
            }
        }

        // Any status not handled above falls back to the finished layout.
        return m_LayoutFinished;
    }

    void OnStartAgeSelected()
    {
        // Both the availability check and the service's global start flag must pass.
        if (Game.ResearchService.IsAvaibled(ResearchableAge) && Game.ResearchService.CanStartResearch)
        {
            Game.AudioQueriesService.UiManager.Play(AudioUiManager.IdEvent.Click_Research);
            Game.ResearchService.FinishInstantResearch(ResearchableAge, false);

            // After an instant finish, the player is sent straight to the speciality choice if
            // none has been made for this age.
            if (!Game.ResearchService.HasAlreadyUnlockSpecialityForAge(ResearchableAge.Age))
            {
                OnStartSpecialitiesSelected();
            }
        }
    }

    void OnStartSpecialitiesSelected()
    {
        // Passes the specialities of this age to a screen built from the serialized model.
        Interface.UIService.Show<SpecialitiesScreen>(m_SpecialitiesScreenModel).Inflate(Game.ResearchService.GetSpecialitiesForAge(ResearchableAge.Age).ToArray());
    }

    void UpdateProgression()
    {
        m_LockedProgressSlider.value = Game.GameplaySession.ResearchPoints;
    }

    #endregion
}
