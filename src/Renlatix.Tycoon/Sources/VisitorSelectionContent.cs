/*
 * Fills the selection panel for one visitor. Build sets up the ski level, stay gauge,
 * satisfaction, profile text, skier count, history lines and grouped need widgets, and Update
 * refreshes the remaining stay, the skier count and the satisfaction every frame. Build and Update
 * read the profile controller that OnSelection resolves. OnSelection also subscribes to the
 * visitor's destroy and history events and to the tab widget, and OnDeselection removes those same
 * handlers. History lines come from a prefab pool and are redrawn whenever the visitor's history
 * changes.
 */
using I2.Loc;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class VisitorSelectionContent : BaseSelectionContent
{

    /// <summary>
    /// One unlock tier slot. The model is copied under root, and instantiatedWidgets keeps the
    /// copies so their lock state can be toggled later. The slot at array index i stands for tier i
    /// + 1.
    /// </summary>
    [System.Serializable]
    private class UnlockTierData
    {
        public Transform root;

        public StatsVisitorsUnlockWidget model;
        internal System.Collections.Generic.List<StatsVisitorsUnlockWidget> instantiatedWidgets = new System.Collections.Generic.List<StatsVisitorsUnlockWidget>();
    }

    /// <summary>
    /// LogLength caps how many history entries RefreshHistory shows. Entries past that count, in
    /// Entries order, are not shown.
    /// </summary>
    [Sirenix.OdinInspector.TitleGroup("Constante", null, Sirenix.OdinInspector.TitleAlignments.Left, true, true, false, 0)]
    [SerializeField] private int LogLength = 5;

    [SerializeField] private UnlockTierData[] unlockWidgets = new UnlockTierData[0];

    #region Config
    [Sirenix.OdinInspector.TitleGroup("Config", null, Sirenix.OdinInspector.TitleAlignments.Left, true, true, false, 0)]
    [SerializeField] private VisitorSkiLevelsWidget m_SkiLevelWidget;
    [SerializeField] private SelectionLineGaugeWidget m_RemainingDaysWidget;
    [SerializeField] private VisitorSelectionSatisfactionWidget m_SatisfactionWidget;
    [SerializeField] private VisitorSelectionFallWidget m_FallWidget;
    [SerializeField] private SelectionLineTextWidget m_VisitorsCountWidget;
    [SerializeField] private TMPro.TextMeshProUGUI m_VisitorsCatchphraseText;
    #endregion

    #region Needs
    [Sirenix.OdinInspector.TitleGroup("Needs", null, Sirenix.OdinInspector.TitleAlignments.Left, true, true, false, 0)]
    [SerializeField] private VisitorSelectionNeedsWidget m_NeedModel;
    [SerializeField] private Transform m_NeedsRoot;
    public Visitor Visitor { get; set; }
    public VisitorGameplayController VisitorGameplay { get; set; }
    #endregion

    #region History
    [Sirenix.OdinInspector.TitleGroup("History", null, Sirenix.OdinInspector.TitleAlignments.Left, true, true, false, 0)]
    [SerializeField] private Transform m_historyLinesRoot;
    [SerializeField] private VisitorSelectionHistoryLine m_historyLineModel;
    /// <summary>
    /// Created lazily by the first BuildHistory call; null means the history has never been built.
    /// </summary>
    private DORBEDEX.Unity.PrefabPool<VisitorSelectionHistoryLine> m_historyEntriesWidgetPool;
    #endregion

    #region Tab
    [Sirenix.OdinInspector.TitleGroup("Tab", null, Sirenix.OdinInspector.TitleAlignments.Left, true, true, false, 0)]
    [SerializeField] private SelectionTabsWidget m_TabsWidget;
    [SerializeField] private SelectionTabWidget m_TabHistory;
    #endregion

    public override GameObject GameObject { get { return gameObject; } }
    /// <summary>
    /// These overrides dereference Visitor, so Visitor must be assigned before any of them is read.
    /// </summary>
    public override IGameElement GameElement { get { return Visitor.Agent.GameElement; } }
    public override string Type { get { return Visitor.Profile.NameKey; } }
    public override Sprite Thubmnail { get { return Visitor.Profile.Thumbnail; } }

    [SerializeField]
    private Sprite unlockWidgetIconWorkforce;

    [SerializeField]
    private ScreenStats visitorsStatsScreenModel;

    /// <summary>
    /// Static hooks shared by every instance: OnSelectionCallback fires from OnSelection, and
    /// OnTabHistorySelected fires when the history tab is picked.
    /// </summary>
    public static System.Action OnSelectionCallback;
    public static System.Action OnTabHistorySelected;
    public static System.Action OnTargetCallback;

    public void Update()
    {
        // Remaining stay is computed in hours and then in days. With a 2-day stay, 10-hour days, a
        // start at hour 5 and the clock at 17, total is 20, elapsed is 12, and remaining is 0.8
        // days, so days is 0 and hours is 8.
        float totalTimeHours = Game.DemoData.VisitorStayTimeInDays * Game.GameTimeMapping.DayLengthInHours;
        float currentTimeHours = Game.GameTimeHours.Time - Visitor.TimeStartedHours;
        // Clamped at zero so a visitor who stays past the limit shows 0 rather than a negative
        // time.
        float remainingTimeDays = Mathf.Max(0, (totalTimeHours - currentTimeHours) / Game.GameTimeMapping.DayLengthInHours);

        int days = Mathf.FloorToInt(remainingTimeDays);
        int hours = (int)((remainingTimeDays - days) * Game.GameTimeMapping.DayLengthInHours);

        // Under one day only hours are shown. Otherwise the gauge gets the full remaining hours
        // and the text shows days and hours; for example, 1.5 days with 10-hour days gives days 1,
        // hours 5 and a gauge value of 15.
        if (days < 1f)
        {
            if (hours < 0)
            {
                hours = 0;
            }

            m_RemainingDaysWidget.SetValue(hours);
            m_RemainingDaysWidget.Gauge.SetTextValue(string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_HOUR"), hours));
        }
        else
        {
            m_RemainingDaysWidget.SetValue(days * Game.GameTimeMapping.DayLengthInHours + hours);
            m_RemainingDaysWidget.Gauge.SetTextValue(string.Format("{0:0}" + LocalizationUtils.GetTranslation("COMMON_UNIT_DAY") + " {1:0}" + LocalizationManager.GetTranslation("COMMON_UNIT_HOUR"), days, hours));
        }

        // Reads m_controller.Visitors, so OnSelection must have resolved m_controller.
        m_VisitorsCountWidget.SetValueKey(string.Format("{0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER"), m_controller.Visitors.Count));

        m_SatisfactionWidget.SetValue(Visitor.NeedController.GetSatisfaction());
    }

    /// <summary>
    /// Profile controller whose Profile matches Visitor.Profile, found in OnSelection.
    /// </summary>
    DemoVisitorProfileController m_controller;
    /// <summary>
    /// Last tier count applied to the unlock widgets. RefreshUnlockTiers compares against it and
    /// does nothing while the count is unchanged.
    /// </summary>
    int m_previousUnlockedTier;

    private void RefreshUnlockTiers()
    {
        if (m_controller.UnlockedTiers != m_previousUnlockedTier)
        {
            m_previousUnlockedTier = m_controller.UnlockedTiers;

            // The widget at index i shows tier i + 1 and is unlocked when that tier is within
            // UnlockedTiers. With 2 unlocked tiers, indices 0 and 1 unlock and index 2 stays
            // locked.
            for (int i = 0; i < unlockWidgets.Length; ++i)
            {
                var widgets = unlockWidgets[i].instantiatedWidgets;

                foreach (var item in widgets)
                    item.SetUnlockState(i + 1 <= m_controller.UnlockedTiers);
            }
        }
    }

    public override void Build()
    {
        base.Build();

        // The skill value is truncated to an int for the level widget.
        m_SkiLevelWidget.Inflate((int)Visitor.Profile.Skill.Value);

        // The gauge covers the whole stay in hours, the same unit Update passes to SetValue.
        m_RemainingDaysWidget.Inflate(0f, Game.DemoData.VisitorStayTimeInDays * Game.GameTimeMapping.DayLengthInHours, Game.DemoData.VisitorStayTimeInDays * Game.GameTimeMapping.DayLengthInHours);
        // Automatic display is off because Update writes the gauge text itself, with localized day
        // and hour units.
        m_RemainingDaysWidget.Gauge.AutoDisplay = false;

        m_SatisfactionWidget.Inflate(Visitor.NeedController.GetSatisfaction());

        m_VisitorsCatchphraseText.text = Visitor.Profile.DescriptionLocalized;

        m_VisitorsCountWidget.Inflate(string.Format("{0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_SKIER"), m_controller.Visitors.Count), "");

        BuildHistory();
        BuildNeeds();

        m_FallWidget.Inflate(Visitor);
    }

    private void BuildNeeds()
    {
        // Children are destroyed back to front with DestroyImmediate so the indices stay valid as
        // the child list shrinks. Afterwards the new group widgets are the only children.
        for (int i = m_NeedsRoot.childCount - 1; i >= 0; i--)
            DestroyImmediate(m_NeedsRoot.GetChild(i).gameObject);

        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VisitorSatisfactionGauge>> needs
            = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<VisitorSatisfactionGauge>>();

        // Invalid gauges are skipped. The rest are grouped by category key so that each category
        // gets one group widget listing its needs.
        foreach (VisitorSatisfactionGauge item in Visitor.NeedController.Needs)
        {
            if (item.IsValid)
            {
                string category = VisitorNeedsUtils.GetNeedCategoryKey(item.Type);
                if (!needs.ContainsKey(category))
                    needs.Add(category, new System.Collections.Generic.List<VisitorSatisfactionGauge>());

                needs[category].Add(item);
            }
        }

        foreach (string category in needs.Keys)
        {
            var widget = Instantiate(m_NeedModel, m_NeedsRoot);
            widget.Inflate(Visitor, category, needs[category]);
        }
    }

    void BuildUnlockTier()
    {
        // Reset to 0 so the next RefreshUnlockTiers applies lock states to the new widgets, unless
        // no tier is unlocked.
        m_previousUnlockedTier = 0;

        for (int i = 0; i < unlockWidgets.Length; ++i)
        {
            for (int j = unlockWidgets[i].root.childCount - 1; j >= 0; j--)
                DestroyImmediate(unlockWidgets[i].root.GetChild(j).gameObject);

            unlockWidgets[i].instantiatedWidgets.Clear();

            // instantiate widget
            var widget = Instantiate<StatsVisitorsUnlockWidget>(unlockWidgets[i].model, unlockWidgets[i].root);

            // inflate it with data
            var tierUnlocked = Visitor.Profile.GetUnlockedTier(i + 1);
            // A missing tier or unlockable gets a blank widget. A workforce unlockable shows the
            // workforce icon and its worker count in the localized text. Any other unlockable type
            // leaves the widget as it was copied from the model.
            if (tierUnlocked == null || tierUnlocked.Unlockable == null)
            {
                widget.Inflate(null, "");
            }
            else if (tierUnlocked.Unlockable is WorkforceUnlockable)
            {
                WorkforceUnlockable wu = tierUnlocked.Unlockable as WorkforceUnlockable;
                widget.Inflate(unlockWidgetIconWorkforce, string.Format(LocalizationUtils.GetTranslation("UNLOCK_WORKERS_{0}"), wu.Count));
            }

            unlockWidgets[i].instantiatedWidgets.Add(widget);
        }
    }

    private void BuildHistory()
    {
        // The first call clears any children already under the history root and creates the pool
        // on this GameObject. Later calls release every pooled line instead.
        if (m_historyEntriesWidgetPool == null)
        {
            for (int i = m_historyLinesRoot.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(m_historyLinesRoot.GetChild(i).gameObject);
            }

            m_historyEntriesWidgetPool = new DORBEDEX.Unity.PrefabPool<VisitorSelectionHistoryLine>(gameObject, m_historyLineModel);
        }
        else
        {
            m_historyEntriesWidgetPool.ReleaseAll();
        }

        // Passes null because RefreshHistory ignores its argument and always rebuilds from the
        // full history.
        this.RefreshHistory(null);
    }

    private void RefreshHistory(IHistoryEntry a_lastEntry)
    {
        // Releases every line and activates one per shown entry, so each history change redraws
        // the list from the start.
        m_historyEntriesWidgetPool.ReleaseAll();

        // History
        IHistoryEntry[] _history = Visitor.History.Entries.ToArray();

        // Shows at most LogLength lines, taken from the front of Entries; with 3 entries and
        // LogLength 5, only 3 lines appear.
        for (int i = 0; i < Mathf.Min(_history.Length, LogLength); ++i)
        {
            VisitorHistoryEntryNew _entry = _history[i] as VisitorHistoryEntryNew;

            // Retrieve the element at the requested position
            VisitorSelectionHistoryLine _line = m_historyEntriesWidgetPool.Activate();

            // Local scale is reset after reparenting because SetParent keeps the world scale by
            // default, which could leave a pooled line scaled.
            _line.transform.SetParent(m_historyLinesRoot);
            _line.transform.localScale = Vector3.one;
            _line.Inflate(_entry);

        }
    }

    public void ShowProfilPanel()
    {
        var screen = Interface.UIService.Show<ScreenStats>(visitorsStatsScreenModel);

        StartCoroutine(FocusProfile(screen.GetWindow<ScreenVisitorsWindow>()));
    }

    IEnumerator FocusProfile(ScreenVisitorsWindow a_screen)
    {
        // Focusing waits until the end of the frame in which the stats screen was shown. The
        // coroutine runs on this component, so it stops if this GameObject is deactivated first.
        yield return new WaitForEndOfFrame();

        a_screen.FocusProfile(Visitor.Profile);
    }

    public override void OnSelection()
    {

        // Resolved before anything else here because Build and Update read its visitor list. A
        // profile with no matching controller leaves it null.
        m_controller = Game.DemoGameplayControler.ProfilControllers.Find(c => c.Profile == Visitor.Profile);

        // Each subscription made here has a matching removal in OnDeselection.
        Visitor.OnDestroy += Visitor_OnDestroy;
        Visitor.History.OnHistoryChanged += RefreshHistory;

        m_TabsWidget.OnTabSelectedCallback += OnSelectionTabChanged;

        if (OnSelectionCallback != null)
            OnSelectionCallback();

        base.OnSelection();
    }

    public override void OnDeselection()
    {
        base.OnDeselection();

        Visitor.History.OnHistoryChanged -= RefreshHistory;
        Visitor.OnDestroy -= Visitor_OnDestroy;

        m_TabsWidget.OnTabSelectedCallback -= OnSelectionTabChanged;
    }

    void OnSelectionTabChanged(SelectionTabWidget a_target)
    {
        if (a_target == m_TabHistory)
        {
            if (OnTabHistorySelected != null)
                OnTabHistorySelected();
        }
    }

    private void Visitor_OnDestroy(Visitor obj)
    {
        // Clears the selection when the shown visitor is destroyed.
        Interface.SelectionService.Deselect();
    }

    public void OnCamera()
    {
        // Switches the camera to first person on the visitor's transform.
        Interface.InterfaceService.ToFirstPerson(Visitor.Component.gameObject.transform);
    }
}
