/*
 * Shows one row of a groomer's history: a game time rounded down to a quarter hour, a name in
 * brackets, and a button that runs the given action. Two inspector buttons switch the row between
 * a larger, highlighted look and a compact, plain one.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class SnowgroomerSelectionMoveBaseHistoryLine: MonoBehaviour
{
	[SerializeField] private Text Time;
	[SerializeField] private Text Name;
	[SerializeField] private Image Background;

	[SerializeField] private Button Target;

	public virtual void Inflate(float a_time, string a_name, Action a_onClicTarget)
	{
		GameDate date = Game.GameTimeMapping.GetDate(a_time);
		
		string minute = "00";
		// Minutes are floored to 00, 15, 30 or 45, so 37 shows as 30. Days display one-based, so
		// day index 0 reads as day 1.
		if (date.Minute >= 45)
		{
			minute = "45";
		} else if (date.Minute >= 30)
		{
			minute = "30";
		} else if (date.Minute >= 15)
		{
			minute = "15";
		}
		
		Time.text = string.Format(LocalizationUtils.GetTranslation("GAMEPLAY_DAY") + " {0} - {1}:{2}", (date.Days+1), date.Hour, minute);
		Name.text = "(" + a_name + ")";

		// Clearing first stops a reused row from also firing the actions of earlier inflations.
		Target.onClick.RemoveAllListeners();
		Target.onClick.AddListener(() =>
		{
			a_onClicTarget.Invoke();
		});
	}

	[Button]
	public void SetHighVisibility()
	{
		// Setting every child text to 25 and padding to 3 makes this row stand out;
		// SetLowVisibility undoes both.
		Text[] texts = GetComponentsInChildren<Text>();
		foreach (Text text in texts)
		{
			text.fontSize = 25;
		}

		HorizontalLayoutGroup group = gameObject.GetComponent<HorizontalLayoutGroup>();
		Background.gameObject.SetActive(true);
		group.padding.top = 3;
		group.padding.bottom = 3;
	}
	
	[Button]
	public void SetLowVisibility()
	{
		Text[] texts = GetComponentsInChildren<Text>();
		foreach (Text text in texts)
		{
			text.fontSize = 20;
		}

		Background.gameObject.SetActive(false);
		HorizontalLayoutGroup group = gameObject.GetComponent<HorizontalLayoutGroup>();
		group.padding.top = 0;
		group.padding.bottom = 0;
	}
}
