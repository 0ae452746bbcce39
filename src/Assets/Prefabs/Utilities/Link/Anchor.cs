/*
 * Marks a transform as an identified anchor, drawing a small sphere gizmo while selected.
 */
using UnityEngine;

public class Anchor : MonoBehaviour {
    public string id = "";
    
    private void OnDrawGizmosSelected () {
        Gizmos.DrawSphere (this.transform.position, 0.05f);
    }
}
