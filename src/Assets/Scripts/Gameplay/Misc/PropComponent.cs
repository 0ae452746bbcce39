using UnityEngine;

/// <summary>
/// Holds a radius for a prop; this component defines no behaviour of its own.
/// </summary>
public class PropComponent : MonoBehaviour
{
    public float Radius;

}
