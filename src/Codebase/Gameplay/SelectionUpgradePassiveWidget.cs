/*
 * Shows one building modifier as a row: the slot's localized name and the target's current value
 * for that slot, with colour applied by ValueFormater. Inflate stores the target and modifier,
 * then builds. Build runs again on each localization event so the name and unit text follow the
 * active language. Build reads Target and Modifier, so Inflate has to be called before any
 * localization event reaches this row.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SpiritLand.BuildingSystem;

public class SelectionUpgradePassiveWidget : MonoBehaviour
{
    [Header("General")]
    [SerializeField] private TextMeshProUGUI m_NameText;
    [SerializeField] private TextMeshProUGUI m_ValueText;

    public IBuildingModifiers Target { get; private set; }
    public BuildingModifierValue Modifier { get; private set; }

    /// <summary>
    /// Both values must be set before Build runs, because Build reads them straight away.
    /// </summary>
    public void Inflate(IBuildingModifiers a_target, BuildingModifierValue a_modifier)
    {
        Target = a_target;
        Modifier = a_modifier;
        Build();
    }


    private void Start()
	{
        // The localization handler is added once in Start. It is removed in both OnDisable and
        // OnDestroy.
        LocalizationManager.OnLocalizeEvent += Build;
    }

    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= Build;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= Build;
    }

    private void Build()
    {
        m_NameText.text = Modifier.Slot.NameLocalized;
        // When the target has no modifier in this slot, the row shows a plain 0 with no unit.
        if(Target.GetModifier(Modifier.Slot) != null)
		{
            // Inverted slots use FormatWithColorInversed instead of FormatWithColor. The number
            // format shows up to four decimals, so 2.5 becomes "2.5" and 3 becomes "3".
            if(Modifier.Slot.IsInverted == false)
			{
                m_ValueText.text = ValueFormater.FormatWithColor(Target.GetModifier(Modifier.Slot).BindedModifier.Value, "{0:0.####} " + Modifier.Slot.UnitKey.GetTranslation());
            }
            else
			{
                m_ValueText.text = ValueFormater.FormatWithColorInversed(Target.GetModifier(Modifier.Slot).BindedModifier.Value, "{0:0.####} " + Modifier.Slot.UnitKey.GetTranslation());
            }
        }
        else
		{
            m_ValueText.text = ValueFormater.FormatWithColor(0.0f, "{0:0.####}");
        }
    }
}
