/*
 * Holds references to the snow front's selectable, ghost and buildings objects.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SnowFrontComponent : MonoBehaviour
{
    public GameObject selectable;
    public GameObject ghost;
    public GameObject buildings;

}
