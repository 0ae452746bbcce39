/*
 * Displays one slope quality choice as a toggle labelled with the localized quality name. It marks
 * the default choice and hands that quality to the caller's callback when the toggle turns on.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
#nullable enable

public class SlopeSelectionQualityWidget : MonoBehaviour
{
    [SerializeField] private FlatToggle? flatToggle;
    [SerializeField] private Toggle? toggle;
    [SerializeField] private Text? DescriptionText;
    [SerializeField] private Text? DefaultText;

    public void Inflate(SlopeQualityData a_quality, bool a_isDefault, Action<SlopeQualityData> a_onSelect)
    {
        // Data.Name is used as a localization key, not shown as-is.
        DescriptionText.text = LocalizationManager.GetTranslation(a_quality.Data.Name);
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((bool value) =>
        {
            if (value)
            {
                a_onSelect.Invoke(a_quality);
            }
        });
        DefaultText.gameObject.SetActive(a_isDefault);
    }

    public void SetState(bool a_isCurrent)
    {
        flatToggle.State = a_isCurrent;
        // The current choice stops taking clicks, so the player can't select it again.
        toggle.interactable = !a_isCurrent;
    }
}
