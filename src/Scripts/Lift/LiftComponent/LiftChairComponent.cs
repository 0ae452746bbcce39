/*
 * Exposes a lift chair's seat transforms and seat-taken flags, set in the inspector.
 */
using UnityEngine;

public class LiftChairComponent : MonoBehaviour
{
    public Transform[] Seats;
    public bool[] SeatTaken;
}
