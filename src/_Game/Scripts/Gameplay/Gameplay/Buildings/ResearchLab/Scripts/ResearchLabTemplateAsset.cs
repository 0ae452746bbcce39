/*
 * Designer asset holding a research lab's base numbers: workers needed, researchers spawned and
 * research points per in-game hour, which runtime data adjusts with modifiers.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using SpiritLand.BuildingSystem;


[CreateAssetMenu(menuName = "Snowtopia/Gameplay/Research Lab/Template", fileName = "Research Lab - Data")]
public class ResearchLabTemplateAsset : BuildingTemplateAsset
{
	[TitleGroup("Workers")]
  [SuffixLabel("workers", false)]
	public int WorkerCount = 2;
	[TitleGroup("Researcher")]
  [SuffixLabel("researchers", false)]
	public int ResearcherCount = 1;
  [TitleGroup("Researcher")]
  [SuffixLabel("research point per hours in game time", false)]
	public float ResearchBaseSpeed = 1f;
}
