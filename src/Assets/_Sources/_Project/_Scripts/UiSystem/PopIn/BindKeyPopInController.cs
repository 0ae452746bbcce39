/*
 * Waits for a key press and reports it through the base choice callback, using the KeyCode's int
 * value as the choice index. Inflate must run first: it stores both callbacks and fills the table
 * of KeyCode values that Update scans. OnChoiceChoosen turns the number back into a KeyCode and
 * sends Escape to the cancel callback and every other key to the key callback.
 */
using UnityEngine;

public class BindKeyPopInController : ChoicePopInController
{
    private System.Action<KeyCode> m_onKeyChoosen;
    private System.Action m_onCancel;
    private int[] m_values;

    public void Inflate(System.Action<KeyCode> a_onKeyChoosen, System.Action a_onCancel)
    {
        base.Inflate(OnChoiceChoosen);
        m_onKeyChoosen = a_onKeyChoosen;
        m_onCancel = a_onCancel;
        m_values = (int[])System.Enum.GetValues(typeof(KeyCode));
    }

    private void Update()
    {
        // The scan runs only on frames where some key went down. The first pressed value in enum
        // order wins, and the scan stops there.
        if (!Input.anyKeyDown)
        {
            return;
        }
        for(int i = 0; i < m_values.Length; i++)
        {
            if(Input.GetKeyDown((KeyCode)m_values[i]))
            {
                ChooseChoice(m_values[i]);
                return;
            }
        }
    }

    private void OnChoiceChoosen(int a_choiceIndex)
    {
        // For example, pressing Escape yields (int)KeyCode.Escape, so cancel runs and the key
        // callback is not called.
        if(a_choiceIndex == (int)KeyCode.Escape)
        {
            if(m_onCancel != null)
            {
                m_onCancel();
            }
        }
        else
        {
            if(m_onKeyChoosen != null)
            {
                m_onKeyChoosen((KeyCode)a_choiceIndex);
            }
        }
    }
}
