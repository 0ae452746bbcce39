using UnityEngine;

// Placed in a level scene: where the camera starts and what it looks at when a new game begins
public class CameraPositionHolder : MonoBehaviour
{
    public Vector3 CameraPosition;
    public Vector3 CameraTarget;
}
