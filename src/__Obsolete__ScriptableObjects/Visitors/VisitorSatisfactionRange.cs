/*
 * Maps a satisfaction amount to a descriptive entry with a thumbnail. Ranges are checked in array
 * order and the first one containing the amount wins, so overlapping ranges resolve by position.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Satisfaction Range")]
public class VisitorSatisfactionRange : SerializedScriptableObject
{
	[System.Serializable]
	public class VisitorSatisfactionRangeData
	{
		public Sprite thumbnail;
		public Range range = new Range(0.0f, 100.0f);

		public string description = "";
	}

	public VisitorSatisfactionRangeData[] ranges = new VisitorSatisfactionRangeData[] { };

	/// <summary>
	/// When no range matches, returns a new default entry (no sprite, empty description) rather
	/// than null.
	/// </summary>
	public VisitorSatisfactionRangeData GetDescription(float a_amount)
	{
		foreach (var range in ranges)
		{
			if (range.range.IsContain(a_amount))
			{
				return (range);
			}
		}

		return new VisitorSatisfactionRangeData();
	}
}
