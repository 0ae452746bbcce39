/*
 * Draws one coloured segment of a horizontal composition bar. Inflate picks the colour configured
 * for a rating, and SetRange stretches the segment between two normalized x positions of its
 * parent.
 */
using UnityEngine;
using System.Linq;using System;
#nullable enable

public class SelectionSlopeCompositionRangeWidget : MonoBehaviour
{
    // Nested types
    [Serializable]
    public class SelectionSlopeCompositionRangeData
    {
        // Public variables
        public SlopeRating Rating;
        public UnityEngine.Color Color = new(1, 1, 1, 1);
    }

    // Public variables
    public SlopeRating Rating { get; private set; }
    [Header("General")]
    [SerializeField] private RectTransform? m_RectTransform;
    [SerializeField] private UnityEngine.UI.Image? m_BackgroundImage;
    [Header("Configuration")]
    [SerializeField] private SelectionSlopeCompositionRangeData[] m_Colors = new SelectionSlopeCompositionRangeData[] { };

    // Public methods
    public void Inflate(SlopeRating a_rating)
    {
        Rating = a_rating;
        // A rating with no configured entry falls back to white.
        SelectionSlopeCompositionRangeData? data = m_Colors.FirstOrDefault(x => x.Rating == Rating);
        m_BackgroundImage.color = data != null ? data.Color : UnityEngine.Color.white;
        // The segment starts at full width, and the parent bar narrows it afterwards.
        SetRange(new Vector2(0, 1));
    }

    public void SetRange(Vector2 a_normalizedRange)
    {
        // Only the x anchors change, so the vertical layout is kept; for example, (0.25, 0.75)
        // covers the middle half.
        m_RectTransform.anchorMin = new Vector2(a_normalizedRange.x, m_RectTransform.anchorMin.y);
        m_RectTransform.anchorMax = new Vector2(a_normalizedRange.y, m_RectTransform.anchorMax.y);
    }
}
