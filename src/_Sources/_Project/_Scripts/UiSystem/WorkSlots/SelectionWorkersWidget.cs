/*
 * Inflate rebuilds the slot controls only when the owner, the pool or the slot count changes;
 * otherwise it only refreshes the toggles. m_isEditing is a shared guard. OnSlotClicked sets it
 * while it clears and fills slots, and Refresh sets it while it writes toggle states. A click
 * callback raised during either is therefore ignored, as is any Inflate call made in the middle of
 * an edit.
 */
using System.Collections.Generic;
using UnityEngine;

// The worker slots of a building: one toggle per slot, on while the slot has a worker. Clicking a slot fills the
// slots up to it from the free workers of the pool (or empties it and the ones after it), slots staying in order.
public class SelectionWorkersWidget : MonoBehaviour
{
    [SerializeField] private WorkSlotUIControl m_SlotModel;
    [SerializeField] private Transform m_SlotsRoot;

    private IWorkSlotOwner m_owner;
    private IWorkerPool m_pool;
    private readonly List<WorkSlotUIControl> m_controls = new List<WorkSlotUIControl>();
    private bool m_isEditing;

    public void Inflate(IWorkSlotOwner a_owner, IWorkerPool a_pool)
    {
        if (m_isEditing)
        {
            return;
        }
        if (a_owner != m_owner || a_pool != m_pool || a_owner.Slots.Count != m_controls.Count)
        {
            m_owner = a_owner;
            m_pool = a_pool;
            foreach (WorkSlotUIControl control in m_controls)
            {
                Destroy(control.gameObject);
            }
            m_controls.Clear();
            foreach (IWorkSlot slot in m_owner.Slots)
            {
                WorkSlotUIControl control = Instantiate(m_SlotModel, m_SlotsRoot);
                control.gameObject.SetActive(true);
                m_controls.Add(control);
                control.Initialise(slot, m_pool, state => OnSlotClicked(control, state));
            }
        }
        Refresh();
    }

    private void OnSlotClicked(WorkSlotUIControl a_control, bool a_state)
    {
        if (m_isEditing)
        {
            return;
        }
        m_isEditing = true;
        int index = m_controls.IndexOf(a_control);
        bool nextIsFilled = index + 1 < m_controls.Count && m_owner.Slots[index + 1].Worker != null;
        // Example with four slots and slots 0 and 1 filled: turning slot 3 on gives a count of 4,
        // so slots 2 and 3 get workers. Turning slot 0 off gives a count of 1 because slot 1 is
        // filled, so slot 0 keeps its worker and slots 1 to 3 are emptied.
        int count = a_state || nextIsFilled ? index + 1 : index;
        for (int i = count; i < m_owner.Slots.Count; ++i)
        {
            m_owner.Slots[i].Clear();
        }
        for (int i = 0; i < count; ++i)
        {
            if (m_owner.Slots[i].Worker != null)
            {
                continue;
            }
            IWorker worker = m_pool.GetFreeWorker();
            if (worker == null)
            {
                // When the pool has no free worker, the loop stops and the remaining slots below
                // count stay empty; Refresh then shows the actual result.
                break;
            }
            m_owner.Slots[i].SetWorker(worker);
        }
        Refresh();
        m_isEditing = false;
    }

    private void Refresh()
    {
        bool wasEditing = m_isEditing;
        m_isEditing = true;
        for (int i = 0; i < m_controls.Count; ++i)
        {
            m_controls[i].Toggle.State = m_owner.Slots[i].Worker != null;
        }
        m_isEditing = wasEditing;
    }
}
