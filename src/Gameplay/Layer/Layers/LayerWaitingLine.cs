/*
 * Layer of type WaitingLineLayer that draws nothing itself: Activate and Deactivate only raise the
 * static OnLayerStateChanged with true or false for its listeners.
 */
using System;
using UnityEngine;

public class LayerWaitingLine : ILayer
{
	#region Variables
	public ELayerType LayerType { get { return ELayerType.WaitingLineLayer; } }

	public static Action<bool> OnLayerStateChanged;
    #endregion

    #region ILayer

    public void Activate()
    {
       
		if (OnLayerStateChanged != null)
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
    #endregion
}
