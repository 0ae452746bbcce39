/*
 * Fills the service-building tooltip from the targeted widget. It shows the name, description,
 * attractiveness and security values, then switches on the script's concrete type to fill the
 * property widgets and workforce icons. CleanProperties first resets all four property widgets, so
 * each per-type builder sets only the properties that apply to it. A script of any other type gets
 * only the general fields, and its workforce icons are not rebuilt.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingToolbarMaintenanceTooltipWidget : BuildingToolbarTooltipWidget<BuildingToolbarMaintenanceWidget>
{
	#region Fields
	[Header("General")]
	[SerializeField] private TextMeshProUGUI m_NameText;
	[SerializeField] private TextMeshProUGUI m_Description;
	[SerializeField] private Transform m_WorkforcesRoot;
	[SerializeField] private GameObject m_WorkforceModel;

	[Header("Parameters")]
	[SerializeField] private TextMeshProUGUI m_AttractivnessText;
	[SerializeField] private TextMeshProUGUI m_SecurityText;
	[SerializeField] private BuildintToolbarMaintenanceTooltipPropertyWidget m_AutonomyComponent;
	[SerializeField] private BuildintToolbarMaintenanceTooltipPropertyWidget m_WorkSpeedComponent;
	[SerializeField] private BuildintToolbarMaintenanceTooltipPropertyWidget m_AgentsComponent;
	[SerializeField] private BuildintToolbarMaintenanceTooltipPropertyWidget m_MoveSpeedComponent;
	/// <summary>
	/// A new array is built on each access; it lists the four property widgets that CleanProperties
	/// resets.
	/// </summary>
	private BuildintToolbarMaintenanceTooltipPropertyWidget[] m_properties
	{
		get
		{
			return new BuildintToolbarMaintenanceTooltipPropertyWidget[]
			{
				m_AutonomyComponent,
				m_WorkSpeedComponent,
				m_AgentsComponent,
				m_MoveSpeedComponent
			};
		}
	}
	#endregion

	protected override void Build()
	{
		base.Build();

		if (Target == null)
		{
			return;
		}

		// Properties are reset before the type switch so values from a previously shown building
		// do not remain on widgets the new type leaves unset.
		CleanProperties();

		//General
		m_NameText.text = LocalizationUtils.GetTranslation(Target.BuidlingDescriptor.Name);
		m_Description.text = LocalizationUtils.GetTranslation(Target.BuidlingDescriptor.DescriptionKey);

		//Influences
		m_AttractivnessText.text = ValueFormater.FormatWithColor(Target.BuidlingDescriptor.AttractivnessValue);
		// Security is read from the descriptor's own BuildingScript, not from Target.Script.
		m_SecurityText.text = ValueFormater.FormatWithColor((Target.BuidlingDescriptor.BuildingScript as AWorkAgentBuildingScript).SecurityValue);
		
		AWorkAgentBuildingScript buildingScript = Target.Script;
		// Type patterns pick the builder; a script matching none of these cases keeps the reset
		// properties and the previous workforce icons.
		switch (buildingScript)
		{
			case ResearchLabScript script:
				{
					BuildResearchLab();
					break;
				}
			case SnowgroomerWharehouseScript script:
				{
					BuildSnowgroomerWharehouse();
					break;
				}
			case SkipatrolHutScript script:
				{
					BuildSkipatrolHut();
					break;
				}
			case MechanicWorkshopScript script:
				{
					BuildMechanicWorkshop();
					break;
				}
			case ConstructorLodgeScript script:
				{
					BuildConstructorLodge();
					break;
				}
		}
	}

	/// <summary>
	/// Inflate(false) on every property widget is the reset state that the builders override with
	/// SetValue.
	/// </summary>
	private void CleanProperties()
	{
		foreach (BuildintToolbarMaintenanceTooltipPropertyWidget widget in m_properties)
		{
			widget.Inflate(false);
		}		
	}

	/// <summary>
	/// A research lab fills only the work-speed property, in research points per hour, so autonomy,
	/// agents and move speed stay reset.
	/// </summary>
	private void BuildResearchLab()
	{
		ResearchLabScript researchScript = Target.Script as ResearchLabScript;
		m_WorkSpeedComponent.SetValue(researchScript.Template.ResearchBaseSpeed, LocalizationUtils.GetTranslation("COMMON_UNIT_RESEARCH_POINTS_PER_HOUR"));

		// Workforce icons are cleared and recreated inside each builder, one per WorkerCount.
		for (int i = m_WorkforcesRoot.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(m_WorkforcesRoot.GetChild(i).gameObject);
		}

		for (int i = 0; i < researchScript.Template.WorkerCount; i++)
		{
			GameObject.Instantiate(m_WorkforceModel, m_WorkforcesRoot);
		}
	}

	private void BuildSnowgroomerWharehouse()
    {
		SnowgroomerWharehouseScript script = Target.Script as SnowgroomerWharehouseScript;

		for (int i = m_WorkforcesRoot.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(m_WorkforcesRoot.GetChild(i).gameObject);
		}

		for (int i = 0; i < script.Template.WorkerCount; i++)
		{
			GameObject.Instantiate(m_WorkforceModel, m_WorkforcesRoot);
		}

		m_AutonomyComponent.SetValue(script.Template.Autonomy, LocalizationUtils.GetTranslation("COMMON_UNIT_METER"));
		m_MoveSpeedComponent.SetValue(script.Template.MoveSpeed, LocalizationUtils.GetTranslation("COMMON_UNIT_METER_PER_HOUR"));
		// The agent count is set without a unit string.
		m_AgentsComponent.SetValue(script.Template.SnowgroomerCount);
		m_WorkSpeedComponent.SetValue(script.Template.WorkSpeedPerMeter, LocalizationUtils.GetTranslation("COMMON_UNIT_UNIT_PER_HOUR"));
	}

	private void BuildMechanicWorkshop()
	{
		MechanicWorkshopScript script = Target.Script as MechanicWorkshopScript;

		for (int i = m_WorkforcesRoot.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(m_WorkforcesRoot.GetChild(i).gameObject);
		}

		for (int i = 0; i < script.Template.WorkerCount; i++)
		{
			GameObject.Instantiate(m_WorkforceModel, m_WorkforcesRoot);
		}

		m_AutonomyComponent.SetValue(script.Template.Autonomy, LocalizationUtils.GetTranslation("COMMON_UNIT_METER"));
		m_MoveSpeedComponent.SetValue(script.Template.MoveSpeed, LocalizationUtils.GetTranslation("COMMON_UNIT_METER_PER_HOUR"));
		m_AgentsComponent.SetValue(script.Template.MechanicCount);
		m_WorkSpeedComponent.SetValue(script.Template.WorkSpeedPerMeter, LocalizationUtils.GetTranslation("COMMON_UNIT_UNIT_PER_HOUR"));
	}

	private void BuildConstructorLodge()
	{
		ConstructorLodgeScript script = Target.Script as ConstructorLodgeScript;

		for (int i = m_WorkforcesRoot.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(m_WorkforcesRoot.GetChild(i).gameObject);
		}

		for (int i = 0; i < script.Template.WorkerCount; i++)
		{
			GameObject.Instantiate(m_WorkforceModel, m_WorkforcesRoot);
		}

		m_AutonomyComponent.SetValue(script.Template.Autonomy, LocalizationUtils.GetTranslation("COMMON_UNIT_METER"));
		m_MoveSpeedComponent.SetValue(script.Template.MoveSpeed, LocalizationUtils.GetTranslation("COMMON_UNIT_METER_PER_HOUR"));
		m_AgentsComponent.SetValue(script.Template.ConstructorCount);
		// The constructor lodge uses WorkSpeed, while the groomer and mechanic builders use
		// WorkSpeedPerMeter.
		m_WorkSpeedComponent.SetValue(script.Template.WorkSpeed, LocalizationUtils.GetTranslation("COMMON_UNIT_UNIT_PER_HOUR"));
	}

	private void BuildSkipatrolHut()
	{
		SkipatrolHutScript script = Target.Script as SkipatrolHutScript;

		for (int i = m_WorkforcesRoot.childCount - 1; i >= 0; --i)
		{
			DestroyImmediate(m_WorkforcesRoot.GetChild(i).gameObject);
		}

		for (int i = 0; i < script.Template.WorkerCount; i++)
		{
			GameObject.Instantiate(m_WorkforceModel, m_WorkforcesRoot);
		}

		m_AutonomyComponent.SetValue(script.Template.Autonomy, LocalizationUtils.GetTranslation("COMMON_UNIT_METER"));
		m_MoveSpeedComponent.SetValue(script.Template.MoveSpeed, LocalizationUtils.GetTranslation("COMMON_UNIT_METER_PER_HOUR"));
		m_AgentsComponent.SetValue(script.Template.SkipatrolCount);
		// The ski patrol hut shows BaseHealing in the work-speed slot, labelled in units per hour.
		m_WorkSpeedComponent.SetValue(script.Template.BaseHealing, LocalizationUtils.GetTranslation("COMMON_UNIT_UNIT_PER_HOUR"));
	}

}
