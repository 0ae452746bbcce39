/*
 * Displays one slope rating choice as a toggle whose label text and colour come from the game's
 * per-rating tables. It marks the default choice and reports the rating to the caller's callback
 * when the toggle turns on.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
#nullable enable

public class SlopeSelectionRatingWidget : MonoBehaviour
{
    [SerializeField] private FlatToggle? flatToggle;
    [SerializeField] private Toggle? toggle;
    [SerializeField] private Text? DescriptionText;
    [SerializeField] private Text? DefaultText;

    public void Inflate(SlopeRating a_rating, bool a_isDefault, Action<SlopeRating> a_onSelect)
    {
        // RatingName holds localization keys indexed by rating, and RatingColors uses the same
        // index for the label tint.
        DescriptionText!.text = LocalizationManager.GetTranslation(Game.Data.SlopeData.RatingName[a_rating]);
        DescriptionText.color = Game.Data.SlopeData.RatingColors[a_rating];
        // Old listeners are removed so re-inflating doesn't stack callbacks.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(value =>
        {
            if (value)
            {
                a_onSelect.Invoke(a_rating);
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
