/*
 * Tutorial step conditions. Each class implements ITutoBoxScript and IUpdatable through Start, End
 * and Update, and raises OnValidate when its game condition is met. Some poll game state in
 * Update. Others subscribe to game or UI events in Start and remove the same handlers in End, so
 * Start must come before End, and the settings that choose the subscriptions must not change in
 * between. Polling scripts raise OnValidate on every Update while the condition holds, and event
 * scripts on every matching event, so repeated validations are left to the subscriber. One of
 * these sits in TutoBoxEntryData.Script.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using DORBEDEX.Unity;
using static SpiritLand.BuildingSystem.BuildingService;

#pragma warning disable 0067
#pragma warning disable 0649

/// <summary>
/// Polls the navigation system and validates once it returns at least one node for
/// SkiCenterNodeService; Start and End do nothing.
/// </summary>
public class SnowFrontTutoScript : ITutoBoxScript, IUpdatable
{
    public event System.Action OnValidate;

    public void Start()
    {
    }

    public void End()
    {
    }

    public void Update()
    {
        Game.NavigationSystem.GetNodesByService<SkiCenterNodeService>(out var nodes);
        if (nodes.Count() > 0)
        {
            OnValidate?.Invoke();
        }
    }
}
/// <summary>
/// Validates on the Update in which Key goes down, through Unity's legacy Input API, which reports
/// a key down only for the frame of the press.
/// </summary>
public class TestTutoScript : ITutoBoxScript, IUpdatable
{
    public KeyCode Key;
    public event System.Action OnValidate;

    public void Start()
    {
    }

    public void End()
    {
    }

    public void Update()
    {
        if (Input.GetKeyDown(Key))
        {
            OnValidate?.Invoke();
        }
    }
}

/// <summary>
/// Listens to the static WorkAgent.OnTaskWorkFinished event between Start and End, so it hears task
/// completions from every agent in the game.
/// </summary>
public class TutoAgentTaskScript : ITutoBoxScript, IUpdatable
{
    [ValueDropdown("GetAllTypes")]
    public Type Agent;

    public event System.Action OnValidate;

    public void Start()
    {
        WorkAgent.OnTaskWorkFinished += WorkAgent_OnTaskWorkFinished;
    }

    public void End()
    {
        WorkAgent.OnTaskWorkFinished -= WorkAgent_OnTaskWorkFinished;
    }

    public void Update()
    {

    }

    void WorkAgent_OnTaskWorkFinished(WorkAgent a_agent, AAgentTaskWork<AgentTaskData> a_task)
    {
        // An exact runtime type match, so an agent whose class derives from Agent does not
        // validate, and a null Agent never matches.
        if (a_agent.GetType() == Agent)
        {
            OnValidate?.Invoke();
        }
    }

    /// <summary>
    /// Supplies the inspector dropdown for Agent by scanning every type of every loaded assembly
    /// for those assignable to WorkAgent, WorkAgent itself included.
    /// </summary>
    public IEnumerable<Type> GetAllTypes()
    {
        Type rootType = typeof(WorkAgent);

        return AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(s => s.GetTypes())
            .Where(p => rootType.IsAssignableFrom(p));
    }
}

/// <summary>
/// Raises OnValidate inside Start, so the step passes at once; a handler attached after Start is
/// called never receives it.
/// </summary>
public class TutoAutoValidate : ITutoBoxScript, IUpdatable
{
    public event System.Action OnValidate;

    public void Start()
    {
        OnValidate?.Invoke();
    }

    public void End()
    {
    }

    public void Update()
    {
    }
}


/// <summary>
/// Validates once any tracked building of the Building script type passes each enabled check: open
/// when CheckOpen is set, in State when CheckState is set. With both flags off, any such building
/// validates.
/// </summary>
public class TutoBuildScript : ITutoBoxScript, IUpdatable
{
    private List<BuildingController> m_Buildings = new List<BuildingController>();

    public bool CheckOpen;
    public bool CheckState;

    [ShowIf(nameof(CheckState))]
    public BuildingState State = BuildingState.Complete;

    [ValueDropdown("GetAllTypes")]
    public Type Building;

    public event System.Action OnValidate;

    public void Start()
    {
        // Rebuilds the list and replays existing buildings through OnBuildingAdded before
        // subscribing, so buildings placed before the step began count too.
        m_Buildings = new List<BuildingController>();
        foreach (var b in Game.BuildingService.Buildings)
        {
            OnBuildingAdded(b);
        }

        Game.BuildingService.OnBuildingAdded += OnBuildingAdded;
        Game.BuildingService.OnBuildingRemoved += OnBuildingRemoved;
    }

   

   

    public void End()
    {
        Game.BuildingService.OnBuildingAdded -= OnBuildingAdded;
        Game.BuildingService.OnBuildingRemoved -= OnBuildingRemoved;
    }

    public void Update()
    {
        if (m_Buildings == null) return;
        for (int i = 0; i < m_Buildings.Count; i++)
        {
            // A null entry ends the scan for this call, so buildings after it are not checked.
            if (i >= m_Buildings.Count || m_Buildings[i] == null)
                break;

            var isValid = true;

            if (CheckOpen && !IsOpen(m_Buildings[i].Script))
                isValid = false;

            if (CheckState && m_Buildings[i].State != State)
                isValid = false;

            // The first building passing every enabled check validates and ends the loop. For
            // example, with CheckState and State Complete, a list holding one incomplete and one
            // Complete building validates on the second.
            if(isValid)
            {
                OnValidate?.Invoke();
                return;
            }
        }
    }

    /// <summary>
    /// A building has been created
    /// </summary>
    /// <param name="a_building"></param>
    private void OnBuildingAdded(BuildingController a_building)
    {
        // Contains stops a building replayed in Start and later reported by the event from being
        // added twice. GetType() == Building is exact, so scripts deriving from the chosen type
        // are not tracked.
        if (!m_Buildings.Contains(a_building) && a_building.Script.GetType() == Building)
        {
            m_Buildings.Add(a_building);
        }
    }

    private void OnBuildingRemoved(BuildingController a_building)
    {
        if (m_Buildings.Contains(a_building))
        {
            m_Buildings.Remove(a_building);
        }
    }

    private bool IsOpen(IBuildingScript a_script)
    {
        // Any state ordered below Complete counts as closed before the type's own open flag is
        // read.
        if (a_script.BuildingController.State < BuildingState.Complete) return false;

        // Each script type keeps its open flag in a different place: slopes under
        // Slope.GameplayData, visitor need buildings under RuntimeData, the others under
        // GameplayData.
        if (a_script is LiftScript)
        {
            var casted = a_script as LiftScript;
            return casted.GameplayData.IsOpen;
        }
        else if (a_script is SlopeScript)
        {
            var casted = a_script as SlopeScript;
            return casted.Slope.GameplayData.IsOpen;
        }
        else if (a_script is SnowgroomerWharehouseScript)
        {
            var casted = a_script as SnowgroomerWharehouseScript;
            return casted.GameplayData.IsOpen;
        }
        else if (a_script is MechanicWorkshopScript)
        {
            var casted = a_script as MechanicWorkshopScript;
            return casted.GameplayData.IsOpen;
        }
        else if (a_script is SkipatrolHutScript)
        {
            var casted = a_script as SkipatrolHutScript;
            return casted.GameplayData.IsOpen;
        }
        else if (a_script is ConstructorLodgeScript)
        {
            var casted = a_script as ConstructorLodgeScript;
            return casted.GameplayData.IsOpen;
        }
        else if (a_script is ResearchLabScript)
        {
            var casted = a_script as ResearchLabScript;
            return casted.GameplayData.IsOpen;
        }
        else if (a_script is VisitorNeedBuildingScript)
        {
            var casted = a_script as VisitorNeedBuildingScript;
            return casted.RuntimeData.IsOpen;
        }

        // Script types not listed above are never open, so with CheckOpen set they cannot
        // validate.
        return false;
    }

    /// <summary>
    /// Dropdown source for Building: every loaded type assignable to IBuildingScript.
    /// </summary>
    public IEnumerable<Type> GetAllTypes()
    {
        Type rootType = typeof(IBuildingScript);

        return AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(s => s.GetTypes())
            .Where(p => rootType.IsAssignableFrom(p));
    }
}
/// <summary>
/// Validates on the first camera move, rotate or zoom event among those enabled by CheckPosition,
/// CheckRotation and CheckZoom. With none enabled, nothing is subscribed and it never validates.
/// </summary>
public class CameraMoveScript : ITutoBoxScript, IUpdatable
{
    public bool CheckPosition;
    public bool CheckRotation;
    public bool CheckZoom;

    private OrbitalCameraController m_orbitalCam;
    private bool m_isRegistered;

    public event System.Action OnValidate;

    public void Start()
    {
        // Start resets the state and tries to get the orbital camera. If the interface's camera
        // controller is missing or is not an OrbitalCameraController, Update keeps retrying until
        // it is.
        m_isRegistered = false;
        m_orbitalCam = null;

        if (!m_isRegistered)
        {
            m_orbitalCam = Interface.InterfaceService.CameraController as OrbitalCameraController;

            if (m_orbitalCam != null)
            {
                Register();
            }
        }
    }

    public void End()
    {
        // Unsubscribes only after Register has run, and only for the flags that are set, so the
        // Check flags must keep the values they had at registration.
        if (!m_isRegistered) return;

        if (CheckPosition)
        {
            m_orbitalCam.OnMove -= OnCheckPosition;
        }

        if (CheckRotation)
        {
            m_orbitalCam.OnRotate -= OnCheckRotation;
        }

        if (CheckZoom)
        {
            m_orbitalCam.OnZoom -= OnCheckZoom;
        }
    }

    public void Update()
    {
        if (!m_isRegistered)
        {
            m_orbitalCam = Interface.InterfaceService.CameraController as OrbitalCameraController;

            if (m_orbitalCam != null)
            {
                Register();
            }
        }
    }

    private void Register()
    {
        // m_isRegistered is set before subscribing, which attaches each handler at most once even
        // though both Start and Update can call here.
        if (m_isRegistered) return;

        m_isRegistered = true;

        if (CheckPosition)
        {
            m_orbitalCam.OnMove += OnCheckPosition;
        }

        if (CheckRotation)
        {
            m_orbitalCam.OnRotate += OnCheckRotation;
        }

        if (CheckZoom)
        {
            m_orbitalCam.OnZoom += OnCheckZoom;

        }
    }

    private void OnCheckPosition()
    {
        OnValidate?.Invoke();

    }

    private void OnCheckRotation()
    {
        OnValidate?.Invoke();

    }

    private void OnCheckZoom()
    {
        OnValidate?.Invoke();
    }
}

/// <summary>
/// Polls the resort's visitor list and validates while its count is at least visitorCount, read
/// through m_VargetCount. With the default of 150, 149 visitors do not validate and 150 do.
/// </summary>
public class TutoGetVisitors : ITutoBoxScript, IUpdatable
{
    public int visitorCount = 150;
    public int visitorCountDemo = 100;


    public event System.Action OnValidate;
    private int m_VargetCount
    {
        get
        {
            return visitorCount;
        }
    }

    public void Start()
    {
    }

    public void End()
    {
    }

    public void Update()
    {
        if (Game.ResortService.Visitors.Count >= m_VargetCount)
        {
            OnValidate?.Invoke();
        }
    }
}

/// <summary>
/// Validates when the layer service reports activation of a layer whose LayerType equals LayerType;
/// a null layer in the callback is ignored.
/// </summary>
public class TutoLayer : ITutoBoxScript, IUpdatable
{
    public ELayerType LayerType;

    public event System.Action OnValidate;

    public void Start()
    {
        Game.LayerService.OnLayerActivateCallback += CheckLayer;
    }

    public void End()
    {
        Game.LayerService.OnLayerActivateCallback -= CheckLayer;
    }

    void CheckLayer(ILayer a_layer)
    {
        if (a_layer != null && a_layer.LayerType == LayerType)
        {
            OnValidate?.Invoke();
        }
    }

    public void Update()
    {
    }
}

/// <summary>
/// Polls AverageReputation on Game.DemoGameplayControler and validates while it is at least
/// Reputation. With 2.5, an average of 2.4 returns early and 2.5 validates.
/// </summary>
public class TutoReputation : ITutoBoxScript, IUpdatable
{
    public float Reputation = 2.5f;

    public event System.Action OnValidate;

    public void Start()
    {
    }

    public void End()
    {
    }

    public void Update()
    {
        Check();
    }

    private void Check()
    {
        if (Game.DemoGameplayControler.AverageReputation < Reputation)
            return;

        OnValidate?.Invoke();
    }
}

/// <summary>
/// Status chooses the mechanism: Queued and Finished subscribe to research service events in Start,
/// while Started is polled in Update.
/// </summary>
public class TutoResearch : ITutoBoxScript, IUpdatable
{
    public EResearchStatus Status;

    public event System.Action OnValidate;

    public enum EResearchStatus
    {
        Queued, Started, Finished
    }

    public void Start()
    {
        switch (Status)
        {
            case EResearchStatus.Queued:
                // Besides the event, Queued validates at once if the queue already holds research
                // or the session has more than zero research points.
                Game.ResearchService.OnReseaerchQueued += Check;
                if (Game.ResearchService.ResearchesQueue.Count > 0)
                    Check(null);
                else if (Game.GameplaySession.ResearchPoints > 0f)
                    Check(null);

                break;
            case EResearchStatus.Finished:
                // Finished validates at once only when research points are above zero; otherwise
                // it waits for OnResearchFinished.
                Game.ResearchService.OnResearchFinished += Check;

                if (Game.GameplaySession.ResearchPoints > 0f)
                    Check(null);

                break;
        }
    }

    public void End()
    {
        // Mirrors the switch in Start, so each status removes the handler it added; Started added
        // none.
        switch (Status)
        {
            case EResearchStatus.Queued:
                Game.ResearchService.OnReseaerchQueued -= Check;
                break;
            case EResearchStatus.Finished:
                Game.ResearchService.OnResearchFinished -= Check;
                break;
        }
    }

    public void Update()
    {
        if (Status == EResearchStatus.Started)
        {
            // Started validates when the first queued research shows any progress, or else when
            // research points exceed zero. The Count test keeps index 0 in range.
            if (Game.ResearchService.ResearchesQueue.Count > 0 && Game.ResearchService.ResearchesQueue[0].Progress > 0f)
            {
                Check(null);
            }
            else if (Game.GameplaySession.ResearchPoints > 0f)
            {
                Check(null);
            }
        }
    }

    /// <summary>
    /// The research argument is ignored, which is why Start and Update can pass null.
    /// </summary>
    private void Check(AResearchable a_research)
    {
        OnValidate?.Invoke();
    }
}

/// <summary>
/// Validates whenever a visitor exits any VisitorNeedBuildingScript, through that class's static
/// OnVisitorExit event.
/// </summary>
public class TutoServiceTask : ITutoBoxScript, IUpdatable
{
    public event System.Action OnValidate;

    public void Start()
    {
        VisitorNeedBuildingScript.OnVisitorExit += Check;
    }

    public void End()
    {
        VisitorNeedBuildingScript.OnVisitorExit -= Check;
    }

    public void Update()
    {

    }

    private void Check(VisitorNeedBuildingScript a_target)
    {
        OnValidate?.Invoke();
    }
}

/// <summary>
/// Slope counterpart of TutoBuildScript. Every building whose script is a SlopeScript is tracked,
/// derived types included, and a slope validates only if its DefaultRating equals Rating and it
/// passes the optional open and state checks.
/// </summary>
public class TutoSlope : ITutoBoxScript, IUpdatable
{
    private List<BuildingController> m_Buildings = new List<BuildingController>();

    public bool CheckOpen;
    public bool CheckState;
    public SlopeRating Rating;

    [ShowIf(nameof(CheckState))]
    public BuildingState State = BuildingState.Complete;

    public event System.Action OnValidate;

    public void Start()
    {
        m_Buildings = new List<BuildingController>();
        foreach (var b in Game.BuildingService.Buildings)
        {
            OnBuildingAdded(b);
        }

        Game.BuildingService.OnBuildingAdded += OnBuildingAdded;
        Game.BuildingService.OnBuildingRemoved += OnBuildingRemoved;
    }


    public void End()
    {
        Game.BuildingService.OnBuildingAdded -= OnBuildingAdded;
        Game.BuildingService.OnBuildingRemoved -= OnBuildingRemoved;
    }

    public void Update()
    {
        for (int i = 0; i < m_Buildings.Count; i++)
        {
            if (i >= m_Buildings.Count || m_Buildings[i] == null)
                break;

            var isValid = true;

            // The cast cannot yield null, because OnBuildingAdded admits only SlopeScript
            // buildings. Unlike the flag-driven checks, the rating check always applies.
            if ((m_Buildings[i].Script as SlopeScript).Slope.GameplayData.DefaultRating != Rating)
                isValid = false;

            if (CheckOpen && !IsOpen(m_Buildings[i].Script))
                isValid = false;

            if (CheckState && m_Buildings[i].State != State)
                isValid = false;

            if (isValid)
            {
                OnValidate?.Invoke();
                return;
            }
        }
    }

    /// <summary>
    /// A building has been created
    /// </summary>
    /// <param name="a_building"></param>
    private void OnBuildingAdded(BuildingController a_building)
    {
        if (!m_Buildings.Contains(a_building) && a_building.Script is SlopeScript)
        {
            m_Buildings.Add(a_building);
        }
    }

    private void OnBuildingRemoved(BuildingController a_building)
    {
        if (m_Buildings.Contains(a_building))
        {
            m_Buildings.Remove(a_building);
        }
    }

    private bool IsOpen(IBuildingScript a_script)
    {
        // A slope below Complete counts as closed whatever its open flag says.
        if (a_script.BuildingController.State < BuildingState.Complete)
            return false;

        if (a_script is SlopeScript)
        {
            var casted = a_script as SlopeScript;
            return casted.Slope.GameplayData.IsOpen;
        }

        return false;
    }
}

/// <summary>
/// Collects the profiles of the demo controller's ProfilControllers that appear in Profiles, or all
/// of them when AnyProfile is set, then validates by one of three rules.
/// </summary>
public class TutoUnlockProfileScript : ITutoBoxScript, IUpdatable
{
    public bool IsProfilesCount;
    [ShowIf(nameof(IsProfilesCount))]
    public int ProfileCount;

    public bool AnyProfile;

    [HideIf(nameof(AnyProfile))]
    public List<VisitorProfile> Profiles = new List<VisitorProfile>();

    public event System.Action OnValidate;

    public void Start()
    {
        // Checks once before subscribing, so a condition already met when the step starts
        // validates immediately.
        Check(null);
        Game.DemoGameplayControler.OnProfileUnlocked += Check;
    }

    public void End()
    {
        Game.DemoGameplayControler.OnProfileUnlocked -= Check;
    }

    public void Update()
    {
    }

    private void Check(VisitorProfile a_profile)
    {
        var list = new List<VisitorProfile>();

        for (int i = 0; i < Game.DemoGameplayControler.ProfilControllers.Count; i++)
        {
            // The list counts controllers, so two controllers sharing a profile add it twice.
            if (AnyProfile || Profiles.Contains(Game.DemoGameplayControler.ProfilControllers[i].Profile))
                list.Add(Game.DemoGameplayControler.ProfilControllers[i].Profile);
        }
        
        // With IsProfilesCount, the matches must reach ProfileCount; for example, a ProfileCount
        // of 3 with two matching controllers returns early.
        if (IsProfilesCount && list.Count < ProfileCount)
            return;

        // Without a count and without AnyProfile, the matches must reach the number of distinct
        // entries in Profiles, so [A, B, A] needs two. With AnyProfile and no count, neither test
        // applies and every Check validates.
        if (!IsProfilesCount && !AnyProfile && list.Count < Profiles.Distinct().Count())
            return;

        OnValidate?.Invoke();
    }
}

/// <summary>
/// Validates when the demo controller reports a visitor spawn whose profile is in Profiles, or any
/// spawn when AnyProfile is set.
/// </summary>
public class TutoVisitorSpawn : ITutoBoxScript, IUpdatable
{

    public bool AnyProfile;

    [HideIf(nameof(AnyProfile))]
    public List<VisitorProfile> Profiles = new List<VisitorProfile>();

    public event System.Action OnValidate;

    public void Start()
    {
        Game.DemoGameplayControler.OnVisitorSpawn += OnVisitorSpawn;
    }

    public void End()
    {
        Game.DemoGameplayControler.OnVisitorSpawn -= OnVisitorSpawn;
    }

    public void Update()
    {
    }

    private void OnVisitorSpawn(VisitorProfile a_profile)
    {
        if (AnyProfile || Profiles.Contains(a_profile))
        {
            OnValidate?.Invoke();
        }
    }
}

/// <summary>
/// Validates when the UI element chosen by Type is shown or used, by hooking the one static
/// callback that matches Type.
/// </summary>
public class TutoWindow : ITutoBoxScript, IUpdatable
{
    public enum EWindow
    {
        VisitorSelectionPanel,
        VisitorSelectionPanelHistory,
        VisitorSelectionPanelTarget,

        HelpWindow = 100,
        BuildingMenu = 101,

        StatsWindowProfiles = 200,
        StatsWindowProfilesProfile = 201,
        StatsWindowResort = 202,
    }
    public EWindow Type;

    public event System.Action OnValidate;

    public void Start()
    {
        // Each test hooks a different static callback, so only one is subscribed. End must see the
        // same Type to remove it.
        if (Type == EWindow.VisitorSelectionPanel)
            VisitorSelectionContent.OnSelectionCallback += Check;
        if (Type == EWindow.VisitorSelectionPanelHistory)
            VisitorSelectionContent.OnTabHistorySelected += Check;
        if (Type == EWindow.VisitorSelectionPanelTarget)
            VisitorSelectionContent.OnTargetCallback += Check;


        // ScreenHelpController raises this callback from its Show.
        if (Type == EWindow.HelpWindow)
            ScreenHelpController.OnScreenHelpShowCallback += Check;
        if (Type == EWindow.BuildingMenu)
            ToolbarControllerN.OnBuildingMenuActivatedCallback += Check;

        if (Type == EWindow.StatsWindowResort)
            ScreenUnlockProfilesController.OnStatsWindowResortShownCallback += Check;
        if (Type == EWindow.StatsWindowProfiles)
            ScreenVisitorsWindow.OnStatsWindowProfilesShownCallback += Check;
        if (Type == EWindow.StatsWindowProfilesProfile)
            ScreenVisitorsWindow.OnStatsWindowProfilesProfileShownCallback += Check;
    }

    public void End()
    {
        if (Type == EWindow.VisitorSelectionPanel)
            VisitorSelectionContent.OnSelectionCallback -= Check;
        if (Type == EWindow.VisitorSelectionPanelHistory)
            VisitorSelectionContent.OnTabHistorySelected -= Check;
        if (Type == EWindow.VisitorSelectionPanelTarget)
            VisitorSelectionContent.OnTargetCallback -= Check;

        if (Type == EWindow.HelpWindow)
            ScreenHelpController.OnScreenHelpShowCallback -= Check;
        if (Type == EWindow.BuildingMenu)
            ToolbarControllerN.OnBuildingMenuActivatedCallback -= Check;

        if (Type == EWindow.StatsWindowResort)
            ScreenUnlockProfilesController.OnStatsWindowResortShownCallback -= Check;
        if (Type == EWindow.StatsWindowProfiles)
            ScreenVisitorsWindow.OnStatsWindowProfilesShownCallback -= Check;
        if (Type == EWindow.StatsWindowProfilesProfile)
            ScreenVisitorsWindow.OnStatsWindowProfilesProfileShownCallback -= Check;
    }

    public void Update()
    {

    }

    private void Check()
    {
        OnValidate?.Invoke();
    }
}

/// <summary>
/// Polls the worker pool and validates while at least one worker has a non-null Slot.
/// </summary>
public class TutoWorkforce : ITutoBoxScript, IUpdatable
{
    public event System.Action OnValidate;

    public void Start()
    {
    }

    public void End()
    {
    }

    public void Update()
    {
        if (Game.WorkerPool.Workers.Count(w => w.Slot != null) > 0)
        {
            OnValidate?.Invoke();
        }
    }
}
#pragma warning restore 0067
#pragma warning restore 0649
