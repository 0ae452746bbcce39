/*
 * Builds a list pop-in. It sets the title, clears the old rows under m_root and creates one row
 * per choice. Clicking a row reports that row's position in the list through the base choice
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectionListPopInController : ChoicePopInController
{
    [SerializeField]
    private Text m_title;

    [SerializeField]
    private SelectionListPopInLineWidget m_lineModel;

    [SerializeField]
    private Transform m_root;

    public void Inflate(string a_title, System.Action<int> a_onChoiceChoosen, List<string> a_choices)
    {
        Inflate(a_onChoiceChoosen);
        m_title.text = a_title;

        // Runs backwards so removing children never shifts the indices still to visit.
        // DestroyImmediate drops childCount at once, so no stale rows stay alongside the new ones.
        for(int i = m_root.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_root.GetChild(i).gameObject);
        }
        for(int i = 0; i < a_choices.Count; i++)
        {
            string choice = a_choices[i].ToString();
            // Each lambda needs its own copy of the index. With three choices, clicking the second
            // row reports 1, whereas capturing i would make every row report 3.
            int index = i;
            SelectionListPopInLineWidget line = Instantiate(m_lineModel, m_root);
            line.Inflate(choice, () => { ChooseChoice(index); });
        }
    }
}
