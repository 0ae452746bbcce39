/*
 * Inspector asset holding a lift's tuning: the quality threshold for interventions, the range of
 * hours between damage, the priorities and the modifier slots. Priorities are looked up by Guid,
 * which logs an error and returns null when none matches, or by value, which falls back to
 * DefaultPriority.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Lift/Data", fileName = "Lift - {Name}")]
public class LiftData : SerializedScriptableObject
{
	[TitleGroup("Quality")]
	[Tooltip("Quality minimum before a mechanic come for an intervention")]
	public float QualityMinmum = 50;

	[TitleGroup("Damage")]
	[Tooltip("Time before the next damage spawning in hour in game ")]
	public Range HoursBeforeDamage = new Range(1, 2);

	[TitleGroup("Damage")]
	[Tooltip("Default priority of a lift creation or on a lift loaded if there is no previous priority")]
	public LiftPriorityData DefaultPriority;

	[TitleGroup("Damage")] 
	public List<LiftPriorityData> Priorities = new List<LiftPriorityData>();

	[TitleGroup("Modifiers")] 
	public LiftModifiers.LiftModifierSlots Slots;

	internal LiftPriorityData GetPriorityFromGuid(Guid a_id)
	{
		// Find returns the first priority with that Id.
		var data = Priorities.Find(x => x.Id == a_id);

		if (data != null)
			return data;

		Debug.LogError($"No priority data for the quality id {a_id}");

		return null;
	}

	internal LiftPriorityData.PriorityData GetPriority(int a_value)
	{
		// The first priority with a matching value wins. A miss returns the default's data, so
		// DefaultPriority must be assigned.
		var data = Priorities.Find(x => x.Data.Value == a_value);

		if (data == null)
			return DefaultPriority.Data;

		return data.Data;
	}
}
