/*
 * Turns a ski patrol hut's template values plus building modifiers into effective healing speed,
 * move speed, autonomy, and agent and worker counts. Any modifier change is forwarded as
 * OnValueChanged with the hut, which both the selection panel and each patrol listen to. The
 * constructor subscribes to every building modifier and the finalizer unsubscribes.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

public class SkipatrolHutRuntimeData
{
  public Action<SkipatrolHutScript> OnValueChanged;
	public SkipatrolHutScript Reference
	{
		get;
		private set;
	}

	public WorkAgentBuildingModifiers Modifiers
	{
		get;
		private set;
	}

	public SkipatrolHutTemplateAsset Template
	{
		get;
		private set;
	}

	public SkipatrolHutRuntimeData(SkipatrolHutScript a_reference,SkipatrolHutTemplateAsset a_template, WorkAgentBuildingModifiers a_modifiers)
	{
    Reference = a_reference;
		Template = a_template;
		Modifiers = a_modifiers;

    foreach(var modifier in Modifiers.GetAllBuildingModifiers())
    {
      modifier.OnChange += OnModifierValueChanged;
    }
	}

  ~SkipatrolHutRuntimeData()
  {
    foreach(var modifier in Modifiers.GetAllBuildingModifiers())
    {
      modifier.OnChange -= OnModifierValueChanged;
    }
  }

  private void OnModifierValueChanged(IModifierValue a_target)
  {
    OnValueChanged?.Invoke(Reference);
  }

  public float WorkSpeed
	{
		get
		{
			// Float stats are floored at zero, so a large negative modifier stops healing,
			// movement or autonomy instead of going negative.
			float value = Template.BaseHealing + Modifiers.WorkSpeed.Value;
			return value < 0.0f ? 0.0f : value;
		}
	}

  public float MoveSpeed
  {
    get
    {
      float value = Template.MoveSpeed + Modifiers.MoveSpeed.Value;
      return value < 0.0f ? 0.0f : value;
    }
  }
  public float Autonomy
  {
    get
    {
      float value = Template.Autonomy + Modifiers.Autonomy.Value;
      return value < 0.0f ? 0.0f : value;
    }
  }

  public int AgentsCount
  {
    get
    {
      // Counts never drop below 1; for example, 2 workers with a modifier of -1.5 gives
      // FloorToInt(-1.5) = -2, a total of 0, which is clamped to 1.
      int value = Template.SkipatrolCount + Mathf.CeilToInt(Modifiers.AgentsCount.Value);
      return value < 1 ? 1 : value;
    }
  }

  public int WorkersCount
  {
    get
    {
      int value = Template.WorkerCount + Mathf.FloorToInt(Modifiers.WorkersCount.Value);
      return value < 1 ? 1 : value;
    }
  }
}
