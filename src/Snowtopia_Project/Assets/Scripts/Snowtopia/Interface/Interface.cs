/*
 * Static holder for the interface's shared services and camera settings. Setup code such as
 * InterfaceModule.Start assigns the fields, and any code can read them.
 */
using UnityEngine;
using Shapes;

public class Interface
{
    public static OrbitalCameraParameters CameraParameters;
    public static UIService UIService;
    public static IInterfaceService InterfaceService;
    /// <summary>
    /// Starts as a dummy so callers have an object before a real service is set;
    /// InterfaceModule.End puts a dummy back.
    /// </summary>
    public static ISelectionService SelectionService = new DummySelectionService();
    public static ConstructionTooltip ConstructionTooltip;
    public static TutoBoxService TutoSystem;
    public static NotificationService NotificationSystem;
    public static VisitorStatsPanelControler VisitorStartsPanel;
    public static LayersPanelControler LayersPanel;
    public static OrbitalCameraController CameraController;
    public static Vector3 InitialCameraTarget;
    public static Vector3 InitialCameraPosition;
    public static TutoBoxSaveData TutoSaveData;
    // Raised once the level's notification system is there, for what the game raised as the level started
    public static System.Action OnNotificationSystemReady;

}
