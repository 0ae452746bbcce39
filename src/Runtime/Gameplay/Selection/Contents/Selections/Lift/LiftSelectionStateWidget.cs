/*
 * Shows the layout matching a lift's intervention state and follows later changes through the
 * gameplay controller's OnInterventionStateChanged event.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class LiftSelectionStateWidget : SerializedMonoBehaviour
{
    public Lift Target {get; private set;}
    
    [OdinSerialize]
    private Dictionary<ELiftInterventionState, GameObject> m_Layouts = new Dictionary<ELiftInterventionState, GameObject>();

    public void Inflate (Lift a_target)
    {
        // Unregisters from any earlier target before switching, so re-inflating with another lift
        // drops the old lift's handler.
        Unregister();
        
        Target = a_target;
        
        Register();
        
        // Applies the current state right away, so the layout is correct before any change event
        // arrives.
        OnStateChanged (Target.GameplayController.InterventionState);
        
    }

    private void OnStateChanged (ELiftInterventionState a_state)
    {
        
        // Only the layout keyed by the given state is active. A state with no entry hides every
        // layout.
        foreach (var state in m_Layouts.Keys)
        {
            m_Layouts [state].SetActive (a_state == state);
        }
    }

    private void OnDestroy()
    {
        Unregister();
    }

    /// <summary>
    /// Unregister keeps Target, so after a disable no state updates arrive until Inflate runs
    /// again.
    /// </summary>
    private void OnDisable()
    {
        Unregister();
    }

    private void Register()
    {
        // Register needs a target set first; with none it logs an error and subscribes nothing.
        if (Target == null)
        {
            Debug.LogError ($"Try to register on lift state changed on a null Lift");
            return;
        }
        
        Target.GameplayController.OnInterventionStateChanged += OnStateChanged;
    }

    private void Unregister()
    {
        if (Target == null)
        {
            return;
        }
        
        Target.GameplayController.OnInterventionStateChanged -= OnStateChanged;
    }
}
