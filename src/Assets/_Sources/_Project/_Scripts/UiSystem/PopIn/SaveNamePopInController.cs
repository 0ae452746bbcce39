/*
 * Confirmation pop-in with a text field. Inflate sets up the confirm and decline callbacks and
 * then fills the field with a default name. Callers read the entered text through Name.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SaveNamePopInController : ConfirmationPopInController
{
    // Serialization
    [SerializeField]
    private TMP_InputField m_Inputfield = null;

    // Custom Methods
    public string Name
    {
        get
        {
            // With no input field assigned, Name returns an empty string instead of failing.
            if(m_Inputfield != null)
            {
                return m_Inputfield.text;
            }
            return "";
        }
    }

    public void Inflate(System.Action a_OnConfirm, System.Action a_OnDecline, string a_defaultName, string a_bodyValue = "")
    {
        base.Inflate(a_OnConfirm, a_OnDecline, a_bodyValue);

        // The default name is written by a coroutine, so it is not yet in the field when Inflate
        // returns.
        StartCoroutine(SetText(a_defaultName));
    }
    private IEnumerator SetText(string a_value)
    {
        // Waits until the end of the current frame before overwriting the field's text.
        yield return new WaitForEndOfFrame();
        m_Inputfield.text = a_value;
    }
}
