using UnityEngine;
using DORBEDEX.Services;
using DORBEDEX.Services.World;

public class ObstacleComponent : MonoBehaviour
{

}
