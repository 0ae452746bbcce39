/*
 * Bobs two objects vertically every frame using a sine of time. desync shifts the second object's
 * phase, and height scales the per-second vertical speed, because the offset is multiplied by
 * deltaTime.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SnowFrontSelectableMovement : MonoBehaviour
{
    public GameObject part1;
    public GameObject part2;
    public float speed;
    public float height;
    public float desync;

    private void Update()
    {
        part1.transform.position = part1.transform.position + new Vector3(0, (Mathf.Sin(Time.time * speed) * height) * Time.deltaTime);
        part2.transform.position = part2.transform.position + new Vector3(0, (Mathf.Sin((Time.time + desync) * speed) * height) * Time.deltaTime);
    }

}
