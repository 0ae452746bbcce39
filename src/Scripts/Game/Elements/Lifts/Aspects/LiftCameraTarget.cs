/*
 * Camera target for a lift, centred between its entry and exit stations, with the station distance
 * used as the viewing distance.
 */
using UnityEngine;


public class LiftCameraTarget : ICameraTarget
{
    /// <summary>
    /// Entry position plus half the entry-to-exit offset, so stations at (0,0,0) and (10,0,20) give
    /// (5,0,10).
    /// </summary>
    public Vector3 Position => Lift.LiftComponent.EntryStation.transform.position + (Lift.LiftComponent.ExitStation.transform.position - Lift.LiftComponent.EntryStation.transform.position) / 2f;
    public float PreferredDistance => Vector3.Distance(Lift.LiftComponent.EntryStation.transform.position, Lift.LiftComponent.ExitStation.transform.position);

    public Lift Lift { get; private set; }
	
	public LiftCameraTarget(Lift a_lift)
	{
		Lift = a_lift;
	}
}
