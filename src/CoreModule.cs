/*
 * Framework module that builds the Core services at startup, then drives the debug views and the
 * debug manager. Start must run before anything reads Core. It creates the localization, random,
 * level, debug and log objects, the save, settings and input managers, and a flat World.Terrain.
 * It then hooks gizmo drawing, loads the ViewManager asset and begins its views. Update ticks the
 * views and debug manager only in the editor while playing; End and the gizmo hook run without
 * that check.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Framework;
using Sirenix.OdinInspector;
using Snowtopia.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Modules/Core")]
public class CoreModule : SerializedScriptableObject, DORBEDEX.Unity.Framework.IModule {
    [TitleGroup("Configuration")]
    public List<LevelData> Levels = new List<LevelData>();
    [TitleGroup("Configuration")]
    public InputBindings DefaultControls;

    ViewManager m_viewManager;
    public IEnumerable<string> Scenes {
        get {
            yield break;
        }
    }

    public IEnumerable<Type> Targets {
        get {
            yield return typeof(Core);
        }
    }

    public void Start() {
        Core.LocalizationService = new LocalizationI2();
        Core.Random = new System.Random();
        Core.Levels = Levels;
        // The debug manager is initialised before Core.Debug wraps its "Default" context, and
        // Core.Log is built from Core.Debug.Log. These steps must stay in this order, since
        // Framework.Log then takes the "Framework" log from Core.Log.
        var debugManager = DORBEDEX.Unity.SingletonObject<DORBEDEX.Unity.Framework.DebugManager>.Instance;
        debugManager.Initialise();
        Core.Debug = new DORBEDEX.Unity.DebugContextWithProvider(debugManager.Get("Default"), debugManager);
        Core.Log = new DORBEDEX.Unity.LogMixed(Core.Debug.Log, debugManager);
        Framework.Log = Core.Log["Framework"];
        Core.SaveManager = new SaveManager();
        Core.GameSettings = new GameSettings();
        Core.InputManager = new InputManager(DefaultControls.bindings);
        World.Terrain = new FlatTerrainService();

        Framework.OnDrawGizmos += Framework_OnDrawGizmos;

        // Loaded from the Resources path Views/ViewManager; the asset's OnEnable fills its view
        // array on load, before BeginViews runs.
        m_viewManager = Resources.Load<ViewManager>("Views/ViewManager");
        m_viewManager.BeginViews();

        Core.Log.Write("Snowtopia: " + Application.version);

        Core.MenuController = new UI.Menu.MenuController();
    }

    public void Update() {
        if (UnityEngine.Application.isEditor && UnityEngine.Application.isPlaying) {
            if (m_viewManager != null) {
                m_viewManager.UpdateViews();
            }
            DebugManager.Instance.Update();
        }
    }

    /// <summary>
    /// The null check covers End being called when Start never assigned the view manager.
    /// </summary>
    public void End() {
        if (m_viewManager != null) {
            m_viewManager.EndViews();
        }
        DebugManager.Instance.End();
    }

    void Framework_OnDrawGizmos() {
        if (m_viewManager != null) {
            m_viewManager.OnGizmosViews();
        }
        DebugManager.Instance.DrawGizmos();
    }
}
