/*
 * Marks its GameObject as a navigation node identified by Name.
 */
using UnityEngine;

public class NavigationNodeComponent : MonoBehaviour
{
    [Tooltip("Key of the node, used to find it from the building script and in saves")]
    public string Name = "";
}
