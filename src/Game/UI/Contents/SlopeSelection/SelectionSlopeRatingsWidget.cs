/*
 * Builds one rating badge for every SlopeRating value except None and treats them as a
 * single-choice group. Clicking a badge selects only the badges with the same rating and reports
 * that rating through OnRatingSelectedCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
#nullable enable

public class SelectionSlopeRatingsWidget : MonoBehaviour
{
    [SerializeField] private SelectionSlopeRatingsRatingWidget? m_RatingModel;
    [SerializeField] private Transform? m_RatingsRoot;

    public Action<SlopeRating>? OnRatingSelectedCallback;
    
    private List<SelectionSlopeRatingsRatingWidget> m_widgets = new();

    public void Inflate(SlopeRating a_selectedRating)
    {
        // Destroy is deferred until the end of the frame, and clearing the list below keeps clicks
        // from reaching the old badges.
        for (int i = m_RatingsRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(m_RatingsRoot!.GetChild(i).gameObject);
        }

        m_widgets.Clear();

        // Badges follow the order that Enum.GetValues returns.
        SlopeRating[] ratings = (SlopeRating[])Enum.GetValues(typeof(SlopeRating));
        foreach (SlopeRating rating in ratings)
        {
            if (rating != SlopeRating.None)
            {
                SelectionSlopeRatingsRatingWidget widget = Instantiate(m_RatingModel, m_RatingsRoot);
                widget.Inflate(rating, rating == a_selectedRating);
                widget.OnRatingClickedCallback = OnRatingClicked;
                m_widgets.Add(widget);
            }
        }
    }

    private void OnRatingClicked(SelectionSlopeRatingsRatingWidget a_target)
    {
        // Badges are compared by rating, not by widget identity.
        foreach (SelectionSlopeRatingsRatingWidget widget in m_widgets)
        {
            widget.SetSelected(widget.Rating == a_target.Rating);
        }

        OnRatingSelectedCallback?.Invoke(a_target.Rating);
    }
}
