/*
 * Extends a history line with a difficulty label whose localized name and color are looked up by
 * slope rating after the base inflate.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisitorSelectionSlopeHistoryLine : VisitorSelectionHistoryLine
{
    [SerializeField]
    private Text Difficulty;

    public void Inflate(VisitorHistoryEntryNew a_entry, SlopeRating a_rating)
    {
        base.Inflate(a_entry);

        Difficulty.text = LocalizationUtils.GetTranslation(Game.Data.SlopeData.RatingName[a_rating]);
        Difficulty.color = Game.Data.SlopeData.RatingColors[a_rating];
    }
}
