/*
 * Empty MonoBehaviour base class that both ProceduralRock and WorldBorder derive from.
 */
using UnityEngine;

public class ObstacleComponent : MonoBehaviour
{

}
