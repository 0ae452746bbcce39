/*
 * Keeps the layer toggles and the layer service in step both ways. Awake registers the panel on
 * Interface, gathers every LayerEntryWidget below it (inactive ones included) and turns their
 * changes into layer registration or unregistration. Start subscribes to the service's activation
 * callbacks and sets each toggle from the current layer state. OnDestroy undoes both
 * subscriptions.
 */
using UnityEngine;

// The layers panel: a toggle per overlay layer; toggling shows or hides the layer, and toggles follow the layers the service switches
public class LayersPanelControler : MonoBehaviour
{
    private LayerEntryWidget[] m_Entries;

    private void Awake()
    {
        Interface.LayersPanel = this;
        m_Entries = GetComponentsInChildren<LayerEntryWidget>(true);
        foreach (LayerEntryWidget _entry in m_Entries)
        {
            _entry.Inflate();
            _entry.OnStateChangedCallback += OnEntryStateChanged;
        }
    }

    private void Start()
    {
        Game.LayerService.OnLayerActivateCallback += OnLayerActivated;
        Game.LayerService.OnLayerDeactivateCallback += OnLayerDeactivated;
        foreach (LayerEntryWidget _entry in m_Entries)
        {
            _entry.SetState(Game.LayerService.IsLayerTypeActive(_entry.Type));
        }
    }

    private void OnDestroy()
    {
        // Cleared only if it still points here, so a panel that has replaced this one stays
        // registered.
        if (Interface.LayersPanel == this)
        {
            Interface.LayersPanel = null;
        }
        if (Game.LayerService != null)
        {
            Game.LayerService.OnLayerActivateCallback -= OnLayerActivated;
            Game.LayerService.OnLayerDeactivateCallback -= OnLayerDeactivated;
        }
    }

    private void OnEntryStateChanged(ELayerType a_type, bool a_state)
    {
        if (a_state)
        {
            Game.LayerService.RegisterLayer(a_type);
        }
        else
        {
            Game.LayerService.UnregisterLayer(a_type);
        }
    }

    private void OnLayerActivated(ILayer a_layer)
    {
        SetEntryState(a_layer.LayerType, true);
    }

    private void OnLayerDeactivated(ILayer a_layer)
    {
        SetEntryState(a_layer.LayerType, false);
    }

    private void SetEntryState(ELayerType a_type, bool a_state)
    {
        // Every entry of the type is updated, so several toggles may share one layer type.
        foreach (LayerEntryWidget _entry in m_Entries)
        {
            if (_entry.Type == a_type)
            {
                _entry.SetState(a_state);
            }
        }
    }
}
