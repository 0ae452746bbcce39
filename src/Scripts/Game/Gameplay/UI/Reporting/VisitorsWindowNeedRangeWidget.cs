/*
 * A range bucket that displays a count and tests membership in the half-open range [x, y). For
 * example, 100 falls outside [0, 100).
 */
using TMPro;
using UnityEngine;

public class VisitorsWindowNeedRangeWidget : MonoBehaviour
{
	[SerializeField] private Vector2 m_Range = new Vector2(0, 100);

	[SerializeField] private TextMeshProUGUI m_ValueText;

	public void SetValue(int a_value)
	{
		m_ValueText.text = string.Format("{0:0}", a_value);
	}

	public bool IsContain(float a_value)
	{
		return a_value >= m_Range.x && a_value < m_Range.y;
	}
}
