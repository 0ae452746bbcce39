using UnityEngine;

/// <summary>
/// Tuning of the orbital camera: pan, rotation and zoom speeds, the distance range to the target and the tilt range
/// </summary>
[CreateAssetMenu(menuName = "Snowtopia/Interface/Orbital Camera Parameters")]
public class OrbitalCameraParameters : ScriptableObject
{
    [Tooltip("Pan speed, in distances to the target per second")]
    public float MoveSpeed = 1.0f;
    [Tooltip("Degrees per second for the keys, per mouse unit for the free look")]
    public float RotationSpeed = 90.0f;
    [Tooltip("Share of the distance zoomed per scroll step")]
    public float ZoomSpeed = 0.1f;

    public float ZoomDistanceMin = 10.0f;
    public float ZoomDistanceMax = 400.0f;

    public float PitchMin = 10.0f;
    public float PitchMax = 85.0f;
}
