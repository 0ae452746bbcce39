using System;
using UnityEngine;
using UnityEngine.UI;

// One tab of a tab bar: its button selects it, and its target (the tab's content) is shown while it is selected.
public class SelectionTabWidget : MonoBehaviour
{
    [SerializeField] private Button m_Button;
    [SerializeField] private GameObject m_Target;

    public GameObject Target { get { return m_Target; } }

    internal Action<SelectionTabWidget> OnClickCallback;

    private void Awake()
    {
        m_Button.onClick.AddListener(() => OnClickCallback?.Invoke(this));
    }

    public void SetSelected(bool a_isSelected)
    {
        m_Target.SetActive(a_isSelected);
        m_Button.interactable = !a_isSelected;
    }
}
