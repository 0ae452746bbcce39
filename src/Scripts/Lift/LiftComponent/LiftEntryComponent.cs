/*
 * Drives the signs on a lift's entry station. Start creates a separate SignHolder per sign
 * category over one shared SignsController, so damage, closure, workers, connection, intervention,
 * queue and building signs can each be shown or cleared on their own. Each setter puts either the
 * matching widget or null into its holder. Setters that call their holder without a null check
 * need Start to have run first.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class LiftEntryComponent : LiftSectionComponent
{
    [TitleGroup("Queue")]
    public Transform				m_QueueEntryComponent;

    /// <summary>
    /// The widget put into the queue holder. SetQueueCounter casts the holder's instance to this
    /// type.
    /// </summary>
    [SerializeField] private LiftInfoPanelController LiftInfoPanel;

    private SignHolder				m_QueueEntrySignHolder;

    [TitleGroup("Signs - General")]
    [SerializeField] private SignsController	m_SignsController;
    [SerializeField] private SignWidget			m_NodeNotConnectedSign;
    private SignHolder				m_NodeNotConnectedSignHolder;
    [SerializeField] private SignWidget			m_NoWorkersSign;
    private SignHolder				m_NoWorkersSignHolder;
    [SerializeField] private SignWidget			m_BuildingSign;
    private SignHolder				m_BuildingSignHolder;

    [TitleGroup("Signs - Close")]
    [SerializeField] private SignWidget			m_CloseSign;
    private SignHolder				m_CloseSignHolder;
    [SerializeField] private GameObject			m_CloseFences;

    [TitleGroup("Signs - Damage")]
    [SerializeField] private SignWidget			m_DamageMinorSign;
    [SerializeField] private SignWidget			m_DamageMajorSign;
    private SignHolder				m_DamageSignHolder;

    [TitleGroup("Signs - Intervention")]
    [OdinSerialize] private Dictionary<ELiftInterventionState, SignWidget>	m_InterventionSign = new Dictionary<ELiftInterventionState, SignWidget>();
    private SignHolder				m_InterventionSignHolder;

    /// <summary>
    /// The last state handled by SetInterventionSign. It starts at the enum's default, so a first
    /// unforced call with that state does nothing.
    /// </summary>
    private ELiftInterventionState m_previousState;

    [TitleGroup("Audio references")]
    public StudioEventEmitterExtended EntryStationFmodEmitter;

    [TitleGroup("Audio references")]
    public StudioEventEmitterExtended InterventionFmodEmitter;

    public void Start()
    {
        m_DamageSignHolder      = new SignHolder(m_SignsController);
        m_CloseSignHolder       = new SignHolder(m_SignsController);
        m_NoWorkersSignHolder   = new SignHolder(m_SignsController);
        m_NodeNotConnectedSignHolder = new SignHolder(m_SignsController);
        m_InterventionSignHolder= new SignHolder(m_SignsController);
        m_QueueEntrySignHolder  = new SignHolder(m_SignsController);
        m_BuildingSignHolder    = new SignHolder(m_SignsController);

        // Passing false clears the close sign and deactivates the fences, so the station starts
        // open.
        SetClose(false);

    }

    public void SetInterventionSign(ELiftInterventionState a_state, bool a_force = false)
    {
        // Repeated calls with the same state are skipped unless a_force asks for the state to be
        // applied again.
        if (m_previousState == a_state && a_force == false)
            return;

        m_previousState = a_state;

        if (m_InterventionSign.ContainsKey(a_state))
        {
            m_InterventionSignHolder.SetSign(m_InterventionSign[a_state]);
        }
        else
        {
            m_InterventionSignHolder.SetSign(null);
        }
    }

    public void SetBuildingSign(bool a_state)
    {
        if (a_state)
        {
            // Before Start the holder is null, and the call is dropped rather than remembered.
            m_BuildingSignHolder?.SetSign(m_BuildingSign);
        }
        else
        {
            m_BuildingSignHolder?.SetSign(null);
        }
    }

    public void SetNoWorkersSign(bool a_state)
    {
        if (a_state)
        {
            m_NoWorkersSignHolder.SetSign(m_NoWorkersSign);
        }
        else
        {
            m_NoWorkersSignHolder.SetSign(null);
        }
    }

    public void SetClose(bool a_state)
    {
        if (a_state)
        {
            m_CloseSignHolder.SetSign(m_CloseSign);
        }
        else
        {
            m_CloseSignHolder.SetSign(null);
        }
        // The fences follow the close state, so closing shows both the sign and the fences.
        m_CloseFences.SetActive(a_state);
    }

    public void SetNodeNotConnectedSign(bool a_state)
    {
        if (a_state)
        {
            m_NodeNotConnectedSignHolder.SetSign(m_NodeNotConnectedSign);
        }
        else
        {
            m_NodeNotConnectedSignHolder.SetSign(null);
        }
    }

    public void SetDamageSign(LiftDamageData a_damage)
    {
        // Null damage clears the sign, and so does any type other than Minor or Major.
        if (a_damage == null)
        {
            m_DamageSignHolder.SetSign(null);
            return;
        }

        if (a_damage.Type == ELiftDamageType.Minor)
        {
            m_DamageSignHolder.SetSign(m_DamageMinorSign);
        }
        else if(a_damage.Type == ELiftDamageType.Major)
        {
            m_DamageSignHolder.SetSign(m_DamageMajorSign);
        }
        else
        {
            m_DamageSignHolder.SetSign(null);
        }
    }

    public void SetQueueCounter(int a_count)
    {
        // Instance is null while no sign is shown, and then the count is discarded.
        var instance = m_QueueEntrySignHolder.Instance;

        if (instance != null)
        {
            // Careful this code expect only one type of widget on that signholder
            (instance as LiftInfoPanelController).Count = a_count;
        }
    }

    public void SetQueueState(bool a_state, int a_count = 0)
    {
        // The holder is null until Start has run. LiftComponent.Update calls this every frame, so
        // the guard covers the frames before Start.
        if (m_QueueEntrySignHolder == null)
        {
            return;
        }
        
        if (a_state)
        {
            // The sign is set before the counter so that the holder has an instance to receive the
            // count.
            m_QueueEntrySignHolder.SetSign(LiftInfoPanel);
            SetQueueCounter(a_count);
        }
        else
        {
            m_QueueEntrySignHolder.SetSign(null);
        }
    }
}
