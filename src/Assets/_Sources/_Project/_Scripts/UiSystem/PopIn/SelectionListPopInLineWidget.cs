/*
 * One clickable row of a selection list that shows a text and runs the given action when its
 * button is clicked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectionListPopInLineWidget : MonoBehaviour
{
    [SerializeField]
    private Text m_title;

    [SerializeField]
    private Button m_button;

    public void Inflate(string a_value, System.Action a_onClic)
    {
        m_title.text = a_value;
        // Clears earlier runtime listeners so a row inflated again runs only the newest action;
        // listeners added in the inspector are not removed.
        m_button.onClick.RemoveAllListeners();
        m_button.onClick.AddListener(() => { a_onClic(); });
    }
}
