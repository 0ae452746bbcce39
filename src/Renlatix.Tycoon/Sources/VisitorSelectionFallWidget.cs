/*
 * Shows one layout object per fall state of a visitor. Inflate moves the health event
 * subscriptions to the new target and derives the starting state from its current falling data.
 * After that, falling and healer events set the state, and CheckState activates only the layout
 * that matches it. Handlers are removed on disable and destroy, and re-enabling does not subscribe
 * again until the next Inflate.
 */
using Sirenix.Serialization;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

public class VisitorSelectionFallWidget : SerializedMonoBehaviour
{
	private enum EVisitorFallState
	{
	    None,
        FallenLight,
        FallenHard,
        HealerIncoming,
        HealerInAction
	}

    [OdinSerialize]
    private Dictionary<EVisitorFallState, GameObject> m_Layouts = new Dictionary<EVisitorFallState, GameObject>();

    public Visitor Target { get; private set; }
    EVisitorFallState m_state;

    public void Inflate(Visitor a_target)
    {
        // Unregister runs before Target changes so the handlers are removed from the previous
        // visitor, not from the new one.
        Unregister();
        Target = a_target;
        Register();
        OnStateChanged(Target.Health.FallingData);
    }

    void OnStateChanged(VisitorFallingData a_fallingData)
	{
        // No falling data means the visitor has not fallen; an auto-healing fall counts as light
        // and any other fall as hard. Healer events later replace these states.
        if (a_fallingData == null)
            m_state = EVisitorFallState.None;
        else if (a_fallingData.Type.IsAutoHealing)
            m_state = EVisitorFallState.FallenLight;
        else
            m_state = EVisitorFallState.FallenHard;

        CheckState();
    }

    void OnHealerRegister(Skipatrol a_healer)
    {
        m_state = EVisitorFallState.HealerIncoming;
        CheckState();
    }

    void OnHealerHealing(Skipatrol a_healer)
    {
        m_state = EVisitorFallState.HealerInAction;
        CheckState();
    }

    void CheckState()
    {
        // A state that has no entry in m_Layouts leaves every layout hidden.
        foreach (EVisitorFallState state in m_Layouts.Keys)
            m_Layouts[state].SetActive(m_state == state);
    }

    void OnDestroy()
    {
        Unregister();
    }

    void OnDisable()
    {
        Unregister();
    }

    void Register()
    {
        if (Target == null)
            return;
        
        Target.Health.OnFallingRegistered += OnStateChanged;
        Target.Health.OnFallingUnregistered += OnStateChanged;
        Target.Health.OnHealerRegister += OnHealerRegister;
        Target.Health.OnUnderHealing += OnHealerHealing;
    }

    void Unregister()
    {
        if (Target == null)
            return;

        Target.Health.OnFallingRegistered -= OnStateChanged;
        Target.Health.OnFallingUnregistered -= OnStateChanged;
        Target.Health.OnHealerRegister -= OnHealerRegister;
        Target.Health.OnUnderHealing -= OnHealerHealing;
    }
}
