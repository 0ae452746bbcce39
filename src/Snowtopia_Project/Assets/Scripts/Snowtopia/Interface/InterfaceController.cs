/*
 * Creates the orbital camera and the tool system on Awake and publishes the camera as the
 * interface's camera controller. Each active frame updates the current tool, then moves the
 * camera. While a follow target is set, the camera is placed behind and above it. Otherwise the
 * orbital controller handles the player's input. ToTargetLock returns to orbital mode and re-aims
 * the camera.
 */
using UnityEngine;

/// <summary>
/// The interface service of a game scene: runs the player's tools (selection by default) and the camera
/// </summary>
public class InterfaceController : MonoBehaviour, IInterfaceService
{
    private static readonly Vector3 FollowOffset = new Vector3(0f, 3f, -6f);

    private InterfaceToolSystem m_toolSystem;
    private OrbitalCameraController m_orbitalCamera;
    private Transform m_followTarget;

    public bool Active { get; set; } = true;

    public ICameraController CameraController => m_orbitalCamera;

    private void Awake()
    {
        m_orbitalCamera = new OrbitalCameraController(Interface.CameraParameters);
        Interface.CameraController = m_orbitalCamera;

        m_toolSystem = new InterfaceToolSystem();
        m_toolSystem.DefaultTool = new SelectionTool();
        m_toolSystem.SetTool(null);
    }

    private void Start()
    {
        // The game modules give the camera its start (a saved game or the level's holder)
        if (Interface.InitialCameraPosition != Interface.InitialCameraTarget)
        {
            m_orbitalCamera.Position = Interface.InitialCameraPosition;
            m_orbitalCamera.Target = Interface.InitialCameraTarget;
        }

        m_orbitalCamera.OnEnabled();
    }

    private void Update()
    {
        // Setting Active to false freezes both the tools and the camera.
        if (!Active)
        {
            return;
        }

        m_toolSystem.Update();

        if (m_followTarget != null)
        {
            m_orbitalCamera.Target = m_followTarget.position;
            // The offset turns with the target. A target yawed 90° gets (-6, 3, 0).
            m_orbitalCamera.Position = m_followTarget.position + m_followTarget.rotation * FollowOffset;
            // This bypasses the orbital Update, so camera input, events and LinearVelocity are
            // skipped.
            m_orbitalCamera.ApplyToCamera();
        }
        else
        {
            m_orbitalCamera.Update();
        }
    }

    private void OnDestroy()
    {
        m_toolSystem.DefaultTool = null;
        m_toolSystem.SetTool(null);
        m_orbitalCamera.OnDisable();

        // The check keeps a newer controller that another scene already published.
        if (Interface.CameraController == m_orbitalCamera)
        {
            Interface.CameraController = null;
        }
    }

    public void SetTool(IInterfaceTool tool)
    {
        m_toolSystem.SetTool(tool);
    }

    public void ToFirstPerson(Transform target)
    {
        m_followTarget = target;
    }

    public void ToOrbital()
    {
        m_followTarget = null;
    }

    public void ToTargetLock(ICameraTarget cameraTarget)
    {
        ToOrbital();

        // The current viewing direction is kept, so only the target and the distance change.
        Vector3 direction = (m_orbitalCamera.Position - m_orbitalCamera.Target).normalized;
        m_orbitalCamera.Target = cameraTarget.Position;
        m_orbitalCamera.Position = cameraTarget.Position + direction * cameraTarget.PreferredDistance;
    }
}
