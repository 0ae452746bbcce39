/*
 * Renders one rating badge whose background sprite, stroke sprite and colour come from a
 * per-rating table set in the inspector. Clicks are reported through OnRatingClickedCallback. The
 * background image doubles as the selection mark. The component runs in edit mode and stores its
 * rating in a hidden serialized field.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
#nullable enable

[ExecuteInEditMode]
public class SelectionSlopeRatingsRatingWidget : MonoBehaviour
{
    // Nested types
    [Serializable]
    public class SelectionSlopeRatingsRatingData 
    {
        // Public variables
        public SlopeRating Rating;
        public Sprite? Background;
        public Sprite? Stroke;
        public UnityEngine.Color Color = new(1,1,1,1);
    }

    // Public variables
    public SlopeRating Rating
    {
        get => m_rating;
        set => m_rating = value;
    }
    [SerializeField] private SelectionSlopeRatingsRatingData[] Data = new SelectionSlopeRatingsRatingData[]{};
    [SerializeField] private Image? m_BackgroundImage;
    [SerializeField] private Image? m_StrokeImage;
    /// <summary>
    /// Serialized but hidden from the inspector, so the rating is kept on the object and edited
    /// only through Rating.
    /// </summary>
    [HideInInspector]
    [SerializeField] private SlopeRating m_rating;

    // Events
    public Action<SelectionSlopeRatingsRatingWidget>? OnRatingClickedCallback;

    // Public methods
    public void Inflate(SlopeRating a_rating, bool a_isSelected = false)
    {
        SetRating(a_rating);
        SetSelected(a_isSelected);
    }

    public void OnRatingClicked()
    {
        OnRatingClickedCallback?.Invoke(this);
    }

    /// <summary>
    /// Selection is shown by toggling the background image's object.
    /// </summary>
    public void SetSelected(bool a_isSelected)
    {
        m_BackgroundImage.gameObject.SetActive(a_isSelected);
    }

    public void SetRating(SlopeRating a_rating)
    {
        Rating = a_rating;
        // With no matching table entry, the rating still changes but both images keep their
        // previous sprites and colours.
        SelectionSlopeRatingsRatingData? data = Data.FirstOrDefault(x => x.Rating == a_rating);
        if (data != null)
        {
            m_BackgroundImage.sprite = data.Background;
            m_BackgroundImage.color = data.Color;
            m_StrokeImage.sprite = data.Stroke;
            m_StrokeImage.color = data.Color;
        }
    }
}
