/*
 * Tags a GameObject with a string id and holds no other data or behaviour.
 */
using UnityEngine;

public class AnchoredElement : MonoBehaviour {
    public string id = "";
}
