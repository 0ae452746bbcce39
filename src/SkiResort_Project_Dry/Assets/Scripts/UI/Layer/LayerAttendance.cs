/*
 * The attendance layer draws nothing itself. It broadcasts true on Activate and false on
 * Deactivate through one static event shared by every instance.
 */
using System;

public class LayerAttendance : ILayer
{
    public static Action<bool> OnLayerStateChanged;

    public void Activate()
    {
        if(OnLayerStateChanged != null)
        {
            OnLayerStateChanged(true);
        }
    }

    public void Deactivate()
    {
        if (OnLayerStateChanged != null)
        {
            OnLayerStateChanged(false);
        }
    }

    public ELayerType LayerType => ELayerType.AttendanceLayer;
}
