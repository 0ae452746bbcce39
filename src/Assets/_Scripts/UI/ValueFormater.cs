/*
 * Static helpers that turn numbers into rich-text strings: signed values wrapped in colour tags,
 * in normal or reversed meaning, and hour fractions as localized hour and minute text.
 */
using UnityEngine;

public class ValueFormater
{
	#region Fields
	private static Color PositiveColor = new Color(0.3803922f, 0.6039216f, 0.2313726f, 1f);
	private static Color NegativeColor = new Color(0.6784314f, 0.1411765f, 0f, 1f);
	#endregion

	/// <summary>
	/// Positive values get PositiveColor and a leading plus, and negatives get NegativeColor with
	/// the minus from the format; zero is returned untagged, as in 1.5 becoming "+1.5" inside a
	/// colour tag and 0 becoming "0".
	/// </summary>
	public static string FormatWithColor(float a_value, string a_format = "{0:0.####}")
	{
		string result = "";
		if (a_value > 0f)
		{
			result += "<color=#" + ColorUtility.ToHtmlStringRGB(PositiveColor) + ">";
			result += "+";
		}
		else if (a_value < 0f)
		{
			result += "<color=#" + ColorUtility.ToHtmlStringRGB(NegativeColor) + ">";
		}

		result += string.Format(a_format, a_value);

		if (a_value != 0f)
		{
			result += "</color>";
		}
		return result;
	}

	/// <summary>
	/// Same layout as FormatWithColor with the colours swapped: negatives use PositiveColor, and
	/// positives use NegativeColor and keep the plus sign.
	/// </summary>
	public static string FormatWithColorInversed(float a_value, string a_format = "{0:0.####}")
	{
		string result = "";
		if (a_value < 0f)
		{
			result += "<color=#" + ColorUtility.ToHtmlStringRGB(PositiveColor) + ">";
		}
		else if (a_value > 0f)
		{
			result += "<color=#" + ColorUtility.ToHtmlStringRGB(NegativeColor) + ">";
			result += "+";
		}

		result += string.Format(a_format, a_value);

		if (a_value != 0f)
		{
			result += "</color>";
		}
		return result;
	}

	/// <summary>
	/// Hours are floored and the remainder is truncated to whole minutes, so 2.75 gives 2 hours and
	/// 45 minutes with no space between the parts; 0.5 gives only the minutes part, and under one
	/// minute gives an empty string.
	/// </summary>
	public static string FormatCompleteTime(float a_hoursValue)
	{
		string result = "";
		int hours = Mathf.FloorToInt(a_hoursValue);
		int minutes = (int)((a_hoursValue - hours) * 60f);

		if (hours >= 1)
		{
			result += string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_HOUR"), hours);
		}
		if (minutes > 0)
		{
			result += string.Format("{0:0} " + LocalizationUtils.GetTranslation("COMMON_UNIT_MINUTS"), minutes);
		}
		return result;
	}
}
