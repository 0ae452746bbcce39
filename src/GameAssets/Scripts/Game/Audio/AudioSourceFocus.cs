/*
 * Component holding two flags: Focus, off by default, and ReactFocus, on by default.
 */
using UnityEngine;

public class AudioSourceFocus : MonoBehaviour
{
    public bool Focus = false;

    public bool ReactFocus = true;

}
