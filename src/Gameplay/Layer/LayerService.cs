/*
 * Keeps the active map layers in CurrentLayers, creates each layer on first use and caches one
 * instance per ELayerType. Registering a layer first hides any active layers that share an
 * exclusion group with it. It then activates the layer and fires OnLayerActivateCallback. Hiding a
 * layer deactivates it and fires OnLayerDeactivateCallback. A modal registration saves the active
 * layers beforehand, and the next unregistration of an active layer replaces whatever is shown
 * with that saved set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LayerService
{
	public class ExclusiveLayers
	{
		public List<ELayerType> ExclusiveTypes = new List<ELayerType>();

		public ExclusiveLayers (List<ELayerType> a_list)
		{
			ExclusiveTypes = a_list;
		}
	}
	private class LayerStack
	{
		public List<ILayer> Layers = new List<ILayer>();
	}

	#region Variables
	/// <summary>
	/// Each entry is a group of types that can't be active together. For example, registering
	/// TopologyLayer while SecurityLayer and AttendanceLayer are active hides only SecurityLayer,
	/// because AttendanceLayer is in the other group.
	/// </summary>
	[SerializeField]
	public ExclusiveLayers[] Exclusions = new ExclusiveLayers[]
	{
		new ExclusiveLayers(new List<ELayerType> {ELayerType.SecurityLayer, ELayerType.AttractivnessLayer, ELayerType.TopologyLayer}),
		new ExclusiveLayers(new List<ELayerType> {ELayerType.AttendanceLayer, ELayerType.SkirunRatingLayer})
	};

	public Action<ILayer> OnLayerActivateCallback;
	public Action<ILayer> OnLayerDeactivateCallback;

	//actif layer
	public List<ILayer> CurrentLayers = new List<ILayer>();
	public List<Type> CurrentLayerType
	{
		get
		{
			List<Type> list = new List<Type>();
			for (int i = 0; i < CurrentLayers.Count; ++i)
			{
				list.Add(CurrentLayers[i].GetType());
			}
			return list;
		}
	}

	public bool IsLayerTypeActive(ELayerType a_type)
	{
		return CurrentLayers.Find((x) => x.LayerType == a_type) != null;
	}


	/// <summary>
	/// Holds a single snapshot, not a real stack: a second modal registration overwrites the first,
	/// and null means none is pending.
	/// </summary>
	private LayerStack m_LayersStack;
	private Dictionary<ELayerType, ILayer> m_layers = new Dictionary<ELayerType, ILayer>();
	#endregion

	#region LayersStack

	/// <summary>
	/// Copies the list element by element, so later changes to CurrentLayers leave the snapshot as
	/// it was.
	/// </summary>
	private void EnqueueStack()
	{
		LayerStack l_newStack = new LayerStack();
		for(int i = 0; i < CurrentLayers.Count; ++i)
		{
			l_newStack.Layers.Add(CurrentLayers[i]);
		}
		m_LayersStack = l_newStack;
	}

	/// <summary>
	/// Hides every active layer, then re-registers the saved ones non-modally in saved order, so
	/// exclusions are checked again. Nulling the snapshot afterwards means it is restored only
	/// once.
	/// </summary>
	private void DequeueStack()
	{
		if (m_LayersStack == null)
			return;
		UnregisterAllLayers ();
		for(int i = 0; i < m_LayersStack.Layers.Count; ++i)
		{
			RegisterLayer(m_LayersStack.Layers[i]);
		}
		m_LayersStack = null;
	}

	#endregion

	#region Layers
	
	private void ShowLayer(ILayer a_layer)
	{
		if (a_layer == null)
			return;
		
		if (CurrentLayers.Contains (a_layer))
			return;
		
		CurrentLayers.Add (a_layer);
		a_layer.Activate ();

		if (OnLayerActivateCallback != null)
		{
			OnLayerActivateCallback(a_layer);
		}
	}

	public void RegisterLayer(ELayerType a_type , bool a_isModal = false)
	{
		RegisterLayer (GetOrCreateLayer (a_type), a_isModal);
	}

	public void RegisterLayer(ILayer a_layer, bool a_isModal = false)
	{
		if (a_layer == null)
			return;
		
		if (CurrentLayers.Contains (a_layer))
			return;

		// The snapshot is taken before exclusions run, so layers that this modal layer hides come
		// back when it is unregistered.
		if (a_isModal) {
			EnqueueStack ();
		}

		CheckForExclusion (a_layer);
		ShowLayer (a_layer);
	}

	private void CheckForExclusion(ILayer a_newLayer)
	{
		for (int i = 0; i < Exclusions.Length; ++i) 
		{
			if (Exclusions[i].ExclusiveTypes.Contains(a_newLayer.LayerType)) 
			{
				// Walks backwards because SimpleUnregisterLayer removes entries from CurrentLayers
				// inside the loop.
				for (int j = CurrentLayers.Count - 1; j >= 0; --j)
				{
					if (CurrentLayers[j].LayerType != a_newLayer.LayerType && Exclusions[i].ExclusiveTypes.Contains(CurrentLayers[j].LayerType))
					{
						SimpleUnregisterLayer(CurrentLayers[j]);
					}
				}
			}
		}
	}

	private void UnregisterAllLayers()
	{
		// HideLayer doesn't touch the list, so the list is cleared only after every layer has been
		// hidden.
		for(int i = CurrentLayers.Count - 1; i >= 0; --i)
		{
			HideLayer(CurrentLayers[i]);	
		}
		CurrentLayers.Clear();
	}

	private void SimpleUnregisterLayer(ILayer a_layer)
	{
		if (!CurrentLayers.Contains (a_layer))
			return;

		CurrentLayers.Remove (a_layer);
		HideLayer (a_layer);	
	}

	public void UnregisterLayer(ELayerType a_type)
	{
		UnregisterLayer(GetOrCreateLayer(a_type));
	}

	public void UnregisterLayer(ILayer a_layer)
	{
		if (!CurrentLayers.Contains (a_layer))
			return;
		
		SimpleUnregisterLayer (a_layer);

		// Restores the pending snapshot whichever active layer was unregistered, not only the
		// modal one.
		if (m_LayersStack != null)
		{
			DequeueStack();
		}
	}



	private void HideLayer(ILayer a_layer)
	{
		if (a_layer == null)
			return;

		a_layer.Deactivate ();

		if (OnLayerDeactivateCallback != null) 
		{
			OnLayerDeactivateCallback(a_layer);
		}
	}

	/// <summary>
	/// A type with no case in CreateLayer logs an error and caches null. The error is therefore
	/// logged once, and later register or unregister calls for that type return early.
	/// </summary>
	private ILayer GetOrCreateLayer(ELayerType a_type)
	{
		if (!m_layers.ContainsKey(a_type))
		{
			m_layers.Add(a_type, CreateLayer(a_type));
		}

        return m_layers[a_type];
	}

	private ILayer CreateLayer(ELayerType a_type)
	{
		switch (a_type)
		{
			case ELayerType.AttractivnessLayer:
				return new LayerAttractivness();
			case ELayerType.SecurityLayer:
				return new LayerSecurity();
			case ELayerType.TopologyLayer:
				return new LayerTopology();
			case ELayerType.WaitingLineLayer:
				return new LayerWaitingLine();
			case ELayerType.SkirunRatingLayer:
				return new LayerSlopeRating();
			case ELayerType.AttendanceLayer:
				return new LayerAttendance();
			default:
				Debug.LogError (string.Format("There is no implemented layer for type {0}", a_type));
				return null;
		}
	}

	#endregion
}
