using UnityEngine;

// One ski level mark of the visitor panel: lit when the visitor's skill falls in its range.
public class VisitorSkiLevelWidget : MonoBehaviour
{
    [SerializeField]
    private Range m_skiLevelRange = new Range(0f, 1f);
    [SerializeField]
    private GameObject m_onLayout;
    [SerializeField]
    private GameObject m_offLayout;

    public Range GetSkiLevelRange => m_skiLevelRange;

    public void SetState(bool a_state)
    {
        if (m_onLayout != null)
            m_onLayout.SetActive(a_state);
        if (m_offLayout != null)
            m_offLayout.SetActive(!a_state);
    }
}
