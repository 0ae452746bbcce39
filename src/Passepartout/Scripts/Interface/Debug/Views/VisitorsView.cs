/*
 * Debug view for visitors: inspector toggles choose which overlays are drawn, and buttons swap the
 * active interface tool. OnUpdate writes the spawn queue status as world text above every
 * ski-center navigation node. OnDrawGizmos labels each visitor with its satisfaction, audio
 * emitter state or locomotion state. Both return early while Game.ResortService is null.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Views/Visitors")]
public class VisitorsView : BaseSystemView
{
	[TitleGroup("Spawn", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public bool DrawVisitorsQueue;

	[TitleGroup("Satisfaction", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public bool DrawVisitorSatisfaction;

	[TitleGroup("AI", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public bool DrawPlannedPathForSelected;
	[TitleGroup("AI", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public bool DrawSatisfactionForSelected;

	[TitleGroup("Audio", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public bool DrawSkiierSoundEmmiters;
	[TitleGroup("Audio", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)]
	public bool DrawSkiierSoundStates;

	public override string GetName() => "Visitors";

	[TitleGroup("AI", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)] [Button]
	public void SetToolVisitorRoutePlanner()
	{
		// A new planner is created on each click and captured by the lambda, so it lives as long
		// as the tool. Each Vector2 the tool hands to its callback is forwarded to DebugMouseOver.
		var routePlanner = new VisitorRoutePlanner3();
		var tool = new DelegateInterfaceTool(
			null,
			(Vector2 v) =>
			{
				routePlanner.DebugMouseOver(v);
			}
			);
		Interface.InterfaceService.SetTool(tool);
	}

	[TitleGroup("AI", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)] [Button]
	public void SetToolVisitorPathfinding()
	{
		// Same pattern as the route planner tool, with a new VisitorPathfinding instance.
		var pathfinder = new VisitorPathfinding();
		var tool = new DelegateInterfaceTool(
			null,
			(Vector2 v) =>
			{
			    pathfinder.DebugMouseOver(v);
			}
		);
		Interface.InterfaceService.SetTool(tool);
	}

	[TitleGroup("AI", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)] [Button]
	public void SetToolRunPriority()
	{
	}

	[TitleGroup("AI", Alignment = TitleAlignments.Left, BoldTitle = true, HorizontalLine = true, Indent = false)] [Button]
	public void CleanTool()
	{
		// Passes null to SetTool in place of a tool.
		Interface.InterfaceService.SetTool(null);
	}

	public override void OnUpdate()
	{
		if (Game.ResortService == null)
			return;
		if (this.DrawVisitorsQueue)
		{
			// The text is built once per update: a total line, one "profile : count" line per
			// profile controller, then the elapsed and target spawn durations with two decimals,
			// e.g. "1.25/3.00 hours".
			string str = string.Format("{0} visitors to spawn\n", Game.DemoGameplayControler.GetSpawnableVisitorsCount());
			foreach (var c in Game.DemoGameplayControler.ProfilControllers)
			{
				str += string.Format("{0} : {1}\n", c.Profile.NameLocalized, c.VisitorToSpawn);
			}
			str += Game.DemoGameplayControler.SpawnCurrentDuration.ToString("0.00") + "/" + Game.DemoGameplayControler.SpawnTargetDuration.ToString("0.00") + " hours";

			IEnumerable<NavigationNode> nodes;
			// Every node carrying a SkiCenterNodeService gets the same text, drawn 25 units above
			// its terrain-projected position.
			Game.NavigationSystem.GetNodesByService<SkiCenterNodeService>(out nodes);
			foreach (var node in nodes)
			{
				Core.Debug.TextRenderer.Text(World.Terrain.Project(node.Position) + Vector3.up * 25, str, ColorPalette.White, 1.6f);
			}
		}
	}

	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		if (Game.ResortService == null)
			return;
		if (this.DrawVisitorSatisfaction)
		{
			
			foreach (var v in Game.ResortService.Visitors)
			{
				Vector3 position = v.Agent.SimulationPosition3D;
				// The label sits 2.5 + 1.5 = 4 units above the agent's simulation position.
				float labelHeightDistacne = 2.5f;
				float heightOffset = 1.5f;

				if (this.DrawVisitorSatisfaction)
				{
					// Satisfaction is mapped from the 25–75 span onto the red-to-green lerp factor
					// with clamping, so scores at or below 25 show pure red and scores at or above
					// 75 pure green.
					GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * heightOffset, "S: " + string.Format("{0:0.00}", v.NeedController.GetSatisfaction()), Color.Lerp(new Color(1, 0, 0), new Color(0, 1, 0), Unit.MapClamped(25f, 75f, 0f, 1f, v.NeedController.GetSatisfaction())));
				}
			}
		}

		if (this.DrawSkiierSoundEmmiters)
		{
			foreach (var v in Game.ResortService.Visitors)
			{
				Vector3 position = v.Agent.SimulationPosition3D;
				float labelHeightDistacne = 2.5f;
				float heightOffset = 1.5f;

				// Emitter letters: N (magenta) without an audio component, X (red) with no
				// emitter, P (blue) while it is playing, S (yellow) otherwise. The component is
				// null-checked first because SkiierEmitter is read through it.
				if (v.Agent.AudioComponent == null)
				{
					GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * heightOffset, "N", Color.magenta);
				}
				else
				{
					var emitter = v.Agent.AudioComponent.SkiierEmitter;
					if (emitter == null)
					{
						GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * heightOffset, "X", Color.red, 35);
					}
					else if (emitter.IsPlaying())
					{
						GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * heightOffset, "P", Color.blue, 25);
					}
					else
					{
						GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * heightOffset, "S", Color.yellow, 22);
					}
				}

				// F is drawn at the same spot after the emitter letter, so it overlaps that letter
				// whenever the visitor's audio has focus.
				if (v.VisitorAudio.HasFocus)
				{
					GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * heightOffset, "F", Color.green, 40);
				}
			}
		}

		if (this.DrawSkiierSoundStates)
		{
			foreach (var v in Game.ResortService.Visitors)
			{
				Vector3 position = v.Agent.SimulationPosition3D;
				float labelHeightDistacne = 2.5f;

				// State letters sit 2.5 + 3 = 5.5 units up, above the emitter labels at 4, so both
				// overlays can be shown together. Locomotion states other than the five listed
				// draw no label.
				if (v.Agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Idle)
				{
					GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * 3, "i", Color.grey);
				}
				else if (v.Agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Skiing)
				{
					GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * 3, "s", Color.green, 25);
				}
				else if (v.Agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Walking)
				{
					GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * 3, "w", Color.blue, 25);
				}
				else if (v.Agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Attached)
				{
					GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * 3, "a", Color.yellow, 25);
				}
				else if (v.Agent.LocomotionSystem.LocomotionState == AgentLocomotionState.Falling)
				{
					GizmosExtensions.DrawLabel(position + Vector3.up * labelHeightDistacne + Vector3.up * 3, "f", Color.red, 25);
				}
			}
		}

	}

}
