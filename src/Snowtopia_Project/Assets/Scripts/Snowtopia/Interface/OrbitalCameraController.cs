using System;
using UnityEngine;

/// <summary>
/// The player's camera in the resort: it looks at a target on the ground from a position around it. The camera keys
/// pan it, the free look (or the tilt keys) rotate it around the target, the wheel zooms it within the distance
/// range, dragging with the pointer button pans it. It places the main camera each frame and reports each move,
/// rotation and zoom.
/// </summary>
public class OrbitalCameraController : ICameraController
{
    public event Action OnMove;
    public event Action OnRotate;
    public event Action OnZoom;

    public OrbitalCameraParameters Parameters { get; private set; }

    public Vector3 Position { get; set; } = new Vector3(0f, 100f, -100f);
    public Vector3 Target { get; set; } = Vector3.zero;

    public Vector3 LinearVelocity { get; private set; }

    private float Distance { get { return Vector3.Distance(Position, Target); } }
    /// <summary>
    /// Clamped to 0..1: with a range of 10 to 110, a distance of 60 gives 0.5.
    /// </summary>
    public float ZoomRatio { get { return Mathf.InverseLerp(Parameters.ZoomDistanceMin, Parameters.ZoomDistanceMax, Distance); } }

    private InputAxisCombiner m_moveX;
    private InputAxisCombiner m_moveY;
    private InputKeyCombiner m_tiltUp;
    private InputKeyCombiner m_tiltDown;
    private InputKeyCombiner m_freeLook;
    private InputKeyCombiner m_pointerMove;
    private Vector3 m_lastPosition;

    public OrbitalCameraController(OrbitalCameraParameters a_parameters)
    {
        // Without parameters a default instance is made, so Parameters is never null.
        Parameters = a_parameters != null ? a_parameters : ScriptableObject.CreateInstance<OrbitalCameraParameters>();
    }

    public void OnEnabled()
    {
        // Controls are fetched once; without an input manager they stay null and Update only
        // zooms.
        if (Core.InputManager != null && m_moveX == null)
        {
            m_moveX = Core.InputManager.GetAxisControls(EInputType.CameraMoveX);
            m_moveY = Core.InputManager.GetAxisControls(EInputType.CameraMoveY);
            m_tiltUp = Core.InputManager.GetKeyControls(EInputType.CameraUp);
            m_tiltDown = Core.InputManager.GetKeyControls(EInputType.CameraDown);
            m_freeLook = Core.InputManager.GetKeyControls(EInputType.CameraFreeLook);
            m_pointerMove = Core.InputManager.GetKeyControls(EInputType.PointerMoveCamera);
        }
        // So the first velocity doesn't measure a jump from an older position.
        m_lastPosition = Position;
        ApplyToCamera();
    }

    public void OnDisable()
    {
        LinearVelocity = Vector3.zero;
    }

    public void Update()
    {
        // Unscaled, so the camera still moves while the game is paused or sped up.
        float deltaTime = Time.unscaledDeltaTime;
        if (m_moveX != null)
        {
            // In distances to the target per second, since Move multiplies by Distance.
            Vector2 move = new Vector2(m_moveX.GetValueNormalized(), m_moveY.GetValueNormalized()) * (Parameters.MoveSpeed * deltaTime);
            if (m_pointerMove.GetKey())
            {
                // Dragging pans against the pointer, so the ground follows it.
                move -= new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")) * 0.1f;
            }
            Move(move);

            float yaw = 0f;
            // +1, -1, or 0 when both or neither key is held.
            float pitch = (m_tiltUp.GetKey() ? 1f : 0f) - (m_tiltDown.GetKey() ? 1f : 0f);
            pitch *= Parameters.RotationSpeed * deltaTime;
            if (m_freeLook.GetKey())
            {
                // Mouse axes are already per-frame deltas, so they aren't scaled by deltaTime.
                yaw += Input.GetAxis("Mouse X") * Parameters.RotationSpeed * 0.1f;
                pitch -= Input.GetAxis("Mouse Y") * Parameters.RotationSpeed * 0.1f;
            }
            Rotate(yaw, pitch);
        }
        Zoom(Input.mouseScrollDelta.y);

        // Zero on a zero-length frame, to avoid dividing by zero.
        LinearVelocity = deltaTime > 0f ? (Position - m_lastPosition) / deltaTime : Vector3.zero;
        m_lastPosition = Position;
        ApplyToCamera();
    }

    // Pans target and position together, in the camera's heading, by distances to the target
    private void Move(Vector2 a_move)
    {
        if (a_move == Vector2.zero)
        {
            return;
        }
        Vector3 forward = Target - Position;
        forward.y = 0f;
        // Looking straight down leaves no horizontal heading; world forward is used then.
        forward = forward.sqrMagnitude > 0f ? forward.normalized : Vector3.forward;
        // Forward turned a quarter turn clockwise seen from above: forward (0,0,1) gives right
        // (1,0,0).
        Vector3 right = new Vector3(forward.z, 0f, -forward.x);
        // Scaled by distance so panning feels the same at any zoom: a move of 0.1 at distance 50
        // shifts 5 units.
        Vector3 offset = (right * a_move.x + forward * a_move.y) * Distance;
        Vector3 target = Target + offset;
        if (World.Terrain != null)
        {
            target = World.Terrain.Project(target);
        }
        // The position moves by the same offset as the projected target, so the view angle holds.
        Position += target - Target;
        Target = target;
        OnMove?.Invoke();
    }

    // Turns the position around the target: yaw around the vertical, pitch within the tilt range (degrees)
    private void Rotate(float a_yaw, float a_pitch)
    {
        if (a_yaw == 0f && a_pitch == 0f)
        {
            return;
        }
        Vector3 offset = Position - Target;
        float distance = offset.magnitude;
        // Elevation of the camera above the target; the clamp keeps Asin within its domain despite
        // rounding, and the max avoids dividing by zero.
        float pitch = Mathf.Asin(Mathf.Clamp(offset.y / Mathf.Max(distance, 0.0001f), -1f, 1f)) * Mathf.Rad2Deg;
        float yaw = Mathf.Atan2(offset.x, offset.z) * Mathf.Rad2Deg;
        pitch = Mathf.Clamp(pitch + a_pitch, Parameters.PitchMin, Parameters.PitchMax);
        yaw += a_yaw;
        // Pitch 45 and yaw 0 give the offset (0, 0.71, 0.71) times the distance.
        Position = Target + Quaternion.Euler(-pitch, yaw, 0f) * Vector3.forward * distance;
        OnRotate?.Invoke();
    }

    // Brings the position closer (positive steps) or farther along its line to the target, within the distance range
    private void Zoom(float a_steps)
    {
        if (a_steps == 0f)
        {
            return;
        }
        Vector3 direction = (Position - Target).normalized;
        // Each step scales the distance by 1 - ZoomSpeed: with 0.1, one step from 100 gives 90,
        // minus one gives 110, then clamped.
        float distance = Mathf.Clamp(Distance * (1f - a_steps * Parameters.ZoomSpeed), Parameters.ZoomDistanceMin, Parameters.ZoomDistanceMax);
        Position = Target + direction * distance;
        OnZoom?.Invoke();
    }

    public void DisplayDebug()
    {
        Debug.DrawLine(Position, Target, Color.yellow);
    }

    public void ApplyToCamera()
    {
        // With no camera tagged main, nothing is placed.
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }
        camera.transform.position = Position;
        camera.transform.LookAt(Target);
    }
}
