/*
 * Selection panel for a ski patrol hut. While selected it rebuilds its info lines whenever the
 * hut's runtime data reports a modifier change, and each frame it refreshes the open status. Build
 * fills in agent count, healing speed, move speed and autonomy with localized units, plus
 * attractiveness and security.
 */
using UnityEngine;

public class SkipatrolSelectionContent : BuildingSelectionContent
{
	[Header("General")]
  [SerializeField]
  private SelectionOpenWidget m_OpenWidget;

	[Header("Info")]
	[SerializeField]
	private SelectionLineTextWidget m_AgentsCount;
	[SerializeField]
	private SelectionLineTextWidget m_MoveSpeed;

	[SerializeField]
	private SelectionLineTextWidget m_Efficiency;

	[SerializeField]
	private SelectionLineTextWidget m_Autonomy;
	[SerializeField]
	private SelectionLineTextWidget m_Attractivness;
	[SerializeField]
	private SelectionLineTextWidget m_Security;

	[Header("Modifers")]
	[SerializeField]
	private SelectionUpgradesPassivesWidget m_UpgradesPassivesWidget;
	public SkipatrolHutScript Building => BuildingController.Script as SkipatrolHutScript;
	public override GameObject GameObject => gameObject;

	public override void OnSelection()
	{
		// Subscribing here and unsubscribing on deselection keeps a panel that is not shown from
		// rebuilding on changes.
		Building.RuntimeData.OnValueChanged += OnModifiersChanged;
		base.OnSelection();
	}
	public override void OnDeselection()
	{
		base.OnDeselection();
		Building.RuntimeData.OnValueChanged -= OnModifiersChanged;
	}

	private void OnModifiersChanged(SkipatrolHutScript a_reference)
	{
		Build();
	}
	public override void Build()
	{
		base.Build();
		m_UpgradesPassivesWidget.Inflate(Building.Modifiers);

		m_AgentsCount.Inflate($"{Building.RuntimeData.AgentsCount}");
		m_Efficiency.Inflate($"{Building.RuntimeData.WorkSpeed} {LocalizationUtils.GetTranslation("COMMON_UNIT_UNIT_PER_HOUR")}");
		m_MoveSpeed.Inflate($"{Building.RuntimeData.MoveSpeed} {LocalizationUtils.GetTranslation("COMMON_UNIT_METER_PER_HOUR")}");
		m_Autonomy.Inflate($"{Building.RuntimeData.Autonomy} {LocalizationUtils.GetTranslation("COMMON_UNIT_METER")}");
		// Attractiveness comes from the building descriptor and security from the script, both
		// shown coloured with up to four decimals.
		m_Attractivness.Inflate(ValueFormater.FormatWithColor(Building.BuildingController.Descriptor.AttractivnessValue, "{0:0.####}"), "");
		m_Security.Inflate(ValueFormater.FormatWithColor(Building.SecurityValue, "{0:0.####}"), "");
	}

	private void Update()
	{
		string statusName = "";
		// The no-worker reason is shown only when the hut is closed with zero efficiency;
		// otherwise the status gets an empty reason string.
		if(!Building.GameplayData.IsOpen && Building.GameplayData.WorkerEfficiencyRatio == 0.0f)
		{
			statusName = "COMMON_OPEN_STATUS_NO_WORKER";
		}

		m_OpenWidget.SetStatus(Building.GameplayData.IsOpen, statusName);
	}
}
