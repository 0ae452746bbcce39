/*
 * Asset created from the inspector that pairs a Guid with an integer priority and a name, both
 * grouped under a Gameplay title.
 */
using System;
using DORBEDEX;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Building/Durabiity/Priority", fileName = "Durability - Priority data - {Name}")]
public class DurabilityPriorityData : SerializedScriptableObject
{
	public class DurabilityPriority
	{
		[TitleGroup("Gameplay")]
		public int Value;

		[TitleGroup("Gameplay")]
		public string Name = "";
	}

	public Guid Id;

	public DurabilityPriority Data = new DurabilityPriority();
}
