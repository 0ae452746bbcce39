/*
 * Layer of type SkirunRatingLayer that draws nothing itself: Activate and Deactivate only raise
 * the static OnLayerStateChanged with true or false for its listeners.
 */
using System;
using UnityEngine;

public class LayerSlopeRating : ILayer
{
	#region Variables

	public static Action<bool> OnLayerStateChanged;
	public ELayerType LayerType { get { return ELayerType.SkirunRatingLayer; } }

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
