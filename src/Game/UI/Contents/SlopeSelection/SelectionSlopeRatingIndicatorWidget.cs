/*
 * Displays a slope rating through a nested rating widget, and shows the background image and
 * indicator object only when the rating is flagged as different.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionSlopeRatingIndicatorWidget : MonoBehaviour
{
    [SerializeField] private Image? m_BackgroundImage;
    [SerializeField] private GameObject? m_IndicatorGameObject;
    [SerializeField] private SelectionSlopeRatingsRatingWidget? m_RatingWidget;

    public void Inflate(SlopeRating a_rating, bool a_isDifferent = false)
    {
        SetState(a_rating, a_isDifferent);
        m_RatingWidget.Inflate(a_rating, true);
    }

    public void SetState(SlopeRating a_rating, bool a_isDifferent)
    {
        m_RatingWidget.SetRating(a_rating);
        // Both objects follow the same flag, so passing false hides them together.
        m_BackgroundImage.gameObject.SetActive(a_isDifferent);
        m_IndicatorGameObject.SetActive(a_isDifferent);
    }
}
