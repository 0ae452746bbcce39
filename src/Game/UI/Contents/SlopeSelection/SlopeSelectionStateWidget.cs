/*
 * Shows the layout object that matches a slope's intervention state and keeps it in sync by
 * subscribing to the slope's state-change event. Inflate moves the subscription from the previous
 * slope to the new one and applies the current state at once. Disabling or destroying the widget
 * drops the subscription.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
#nullable enable

public class SlopeSelectionStateWidget : SerializedMonoBehaviour
{
    [OdinSerialize] private Dictionary<ESlopeInterventionState, GameObject> m_Layouts = new();
    
    public Slope Target { get; private set; }

    public void Inflate(Slope a_target)
    {
        Unregister();
        Target = a_target;
        Register();
        // Applied now so the layout is correct before any event arrives.
        OnStateChanged(Target.GameplayController.InterventionState);
    }

    private void OnStateChanged(ESlopeInterventionState a_state)
    {
        foreach (ESlopeInterventionState state in m_Layouts.Keys)
        {
            // Every layout that doesn't match the state is hidden; a state with no entry hides
            // them all.
            m_Layouts[state].SetActive(a_state == state);
        }
    }

    private void OnDestroy()
    {
        Unregister();
    }

    private void OnDisable()
    {
        // Re-enabling does not subscribe again; only another Inflate does.
        Unregister();
    }

    private void Register()
    {
        if (Target == null)
        {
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
