/*
 * Shows how many slopes have one rating. The rating is read from a linked rating widget, or is
 * Flat when no widget is linked.
 */
using TMPro;
using UnityEngine;

public class StatsSlopesRatingCountWidget : MonoBehaviour
{
	[SerializeField] private SelectionSlopeRatingsRatingWidget m_SlopeRatingWidget;
	public SlopeRating Rating { get { return (m_SlopeRatingWidget == null) ? SlopeRating.Flat : m_SlopeRatingWidget.Rating; } }
	[SerializeField] private TextMeshProUGUI m_CountText;

	public void SetCount(int a_count)
	{
		m_CountText.text = string.Format("{0:0}", a_count);
	}
}
