/*
 * Displays one slope priority choice as an icon toggle, with a label shown only for the default
 * choice, and passes that priority to the caller's callback whenever the toggle turns on. SetState
 * marks the current choice and disables its toggle.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
#nullable enable

public class SlopeSelectionPrioWidget : MonoBehaviour
{
    [SerializeField] private FlatToggle? flatToggle;
    [SerializeField] private Toggle? toggle;
    [SerializeField] private Image? ValueImage;
    [SerializeField] private Text? DefaultText;

    public void Inflate(SlopePriorityData a_priority, bool a_isDefault, Action<SlopePriorityData> a_onSelect)
    {
        ValueImage.sprite = a_priority.Data.Icon;
        // Clearing first keeps a single select handler when the same widget is inflated again.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((bool value) =>
        {
            if (value)
            {
                a_onSelect.Invoke(a_priority);
            }
        });
        DefaultText.gameObject.SetActive(a_isDefault);
    }

    public void SetState(bool a_isCurrent)
    {
        flatToggle.State = a_isCurrent;
        toggle.interactable = !a_isCurrent;
    }
}
