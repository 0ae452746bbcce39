/*
 * Camera target for a slope, placed on the terrain at the control curve's halfway time and framed
 * by the straight entry-to-exit distance.
 */
using UnityEngine;


public class SlopeCameraTarget : ICameraTarget
{
    public Vector3 Position => World.Terrain.GetExactPositionAt(Slope.ControlCurve.GetAtTime(0.5f));
    public float PreferredDistance => Vector3.Distance(Slope.EntryPosition, Slope.ExitPosition);

    public Slope Slope { get; private set; }
    
    public SlopeCameraTarget(Slope a_slope)
    {
        Slope = a_slope;
    }
}
