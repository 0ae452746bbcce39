/*
 * Module that sets up the interface for the "UI" scene and fills the static Interface fields.
 * Start assigns the camera parameters, finds the tooltip, finds or creates the interface
 * controller, builds the tutorial and notification services, and then inflates their widgets.
 * Update toggles the HUD root on a key press and ticks both services each frame, so Start must run
 * first. End swaps the selection service back to a dummy.
 */
using System;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using DORBEDEX.Unity.Framework;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using Snowtopia;

[CreateAssetMenu(menuName = "Snowtopia/Modules/Interface")]
public class InterfaceModule : SerializedScriptableObject, IModule
{
    [TitleGroup("Tutobox")]
    public HelpData HelpData;

    [TitleGroup("Camera")]
    public OrbitalCameraParameters CameraParameters;

    public IEnumerable<string> Scenes { get { yield return "UI"; } }

    public IEnumerable<Type> Targets { get { yield return typeof(Interface); } }

    public void Start()
    {
        Interface.CameraParameters = CameraParameters;
        Interface.ConstructionTooltip = UnityEngine.Object.FindObjectOfType<ConstructionTooltip>();
        Interface.InterfaceService = GetOrCreate<InterfaceController>("InterfaceController", "System");
        Interface.TutoSystem = new TutoBoxService(HelpData);
        // The saved tutorial state is applied here and cleared at the end of Start, so a later
        // Start does not restore it again.
        Interface.TutoSystem.RestoreState(Interface.TutoSaveData);
        Interface.NotificationSystem = new NotificationService();

        m_showHUD = true;
        m_toggleHUD = Core.InputManager.GetKeyControls(EInputType.ToggleHUD);

        FindObjectOfType<NotificationsController>().Inflate(Interface.NotificationSystem);
        // Invoked only after the notification widgets are inflated, so listeners can post to a
        // ready system.
        Interface.OnNotificationSystemReady?.Invoke();
        FindObjectOfType<TutoBoxExntriesWidget>().Inflate(Interface.TutoSystem);

        Interface.TutoSaveData = null;
    }

    private T GetOrCreate<T>(string a_name, string a_path) where T:MonoBehaviour
    {
        var list = FindObjectsOfTypeAll<T>();

        // Creates the object only when no instance exists in the active scene, counting inactive
        // ones.
        if (list.Count == 0)
            return Game.WorldService.CreateObjectWithComponent<T>(a_name, a_path);
        else
            return list[0];
    }

    public static List<T> FindObjectsOfTypeAll<T>()
    {
        return SceneManager.GetActiveScene().GetRootGameObjects()
           .SelectMany(g => g.GetComponentsInChildren<T>(true)).ToList();
    }

    public void Update()
    {
        // Toggle HUD on or off
        if (m_toggleHUD.GetKeyDown())
            m_showHUD = !m_showHUD;

        // Activating / deactivating the HUD
        var show = m_showHUD;
        // The root named "UI" is looked up each frame; if it is missing, only the HUD step is
        // skipped.
        var HUD = SceneManager.GetSceneByName("UI").GetRootGameObjects().Where(g => g.name == "UI").FirstOrDefault();
        if (HUD != null)
            HUD.SetActive(show);

        Interface.TutoSystem.Update();

        Interface.NotificationSystem.Update();
    }

    public void End()
    {
        Interface.SelectionService = new DummySelectionService();
    }

    private int VisitorCount = 150;

    bool m_showHUD;

    private InputKeyCombiner m_toggleHUD;
}
