/*
 * Combines a lab's template values with its building modifiers into effective numbers, and relays
 * any modifier change as an OnValueChanged event carrying the lab. The constructor subscribes to
 * every building modifier and the finalizer unsubscribes.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

public class ResearchLabRuntimeData
{
  public Action<ResearchLabScript> OnValueChanged;
	public ResearchLabScript Reference
	{
		get;
		private set;
	}

	public WorkAgentBuildingModifiers Modifiers
	{
		get;
		private set;
	}

	public ResearchLabTemplateAsset Template
	{
		get;
		private set;
	}

	public ResearchLabRuntimeData(ResearchLabScript a_reference,ResearchLabTemplateAsset a_template, WorkAgentBuildingModifiers a_modifiers)
	{
    Reference = a_reference;
		Template = a_template;
		Modifiers = a_modifiers;

    foreach(var modifier in Modifiers.GetAllBuildingModifiers())
    {
      modifier.OnChange += OnModifierValueChanged;
    }
	}

  ~ResearchLabRuntimeData()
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
			// A negative total is clamped to 0 so research never runs backwards.
			float value = Template.ResearchBaseSpeed + Modifiers.WorkSpeed.Value;
			return value < 0.0f ? 0.0f : value;
		}
	}

  public int AgentsCount
  {
    get
    {
      // The agent bonus rounds up while the worker bonus below rounds down, and both totals are at
      // least 1; template 1 plus modifier 0.2 gives 1 + 1 = 2 researchers.
      int value = Template.ResearcherCount + Mathf.CeilToInt(Modifiers.AgentsCount.Value);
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
