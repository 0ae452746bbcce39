/*
 * Lists a target's non-zero building modifiers as child rows cloned from m_UpgradeModel, and shows
 * m_NoUpgrades when there are none. Inflate detaches from the previous target's modifiers,
 * attaches Build to each OnChange of the new target's modifiers, and then builds. Any change to
 * any modifier rebuilds the whole list. OnDisable detaches again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SpiritLand.BuildingSystem;

public class SelectionUpgradesPassivesWidget : MonoBehaviour
{
    [SerializeField] private Transform m_UpgradesRoot;
    [SerializeField] private SelectionUpgradePassiveWidget m_UpgradeModel;
    [SerializeField] private GameObject m_NoUpgrades;

    public IBuildingModifiers Target { get; private set; }

    public void Inflate(IBuildingModifiers a_target)
    {
        // This has to run before Target is replaced. Otherwise the old target's modifiers would
        // keep calling Build for a target that is no longer shown.
        UnregisterOnChange();
        Target = a_target;
        RegisterOnChange();
        Build();
    }

    private void OnDisable()
    {
        UnregisterOnChange();
    }

    private void RegisterOnChange()
    {
        foreach(BuildingModifierValue modifier in Target.GetAllBuildingModifiers())
        {
            modifier.OnChange += Build;
        }
    }

    private void UnregisterOnChange()
    {
        // Target is null before the first Inflate, so there is nothing to detach.
        if(Target == null)
		{
            return;
		}
        foreach (BuildingModifierValue modifier in Target.GetAllBuildingModifiers())
        {
            modifier.OnChange -= Build;
        }
    }

    /// <summary>
    /// The parameter is ignored. It exists to match the OnChange signature, and its default lets
    /// Inflate call Build directly.
    /// </summary>
    private void Build(IModifierValue a_target = null)
    {
        bool hasUpgrades;
        int i;

        // Children are destroyed from the last index down, so removing one does not shift the
        // indices still to be visited.
        for (i = m_UpgradesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_UpgradesRoot.GetChild(i).gameObject);
        }

        hasUpgrades = false;
        foreach (BuildingModifierValue modifier in Target.GetAllBuildingModifiers())
        {
            // Only modifiers whose value is exactly 0 are skipped. A value such as 0.001 still
            // gets a row.
            if (modifier.BindedModifier.Value == 0.0f)
			{
                continue;
			}
            SelectionUpgradePassiveWidget instance = Instantiate(m_UpgradeModel, m_UpgradesRoot);
            instance.Inflate(Target, modifier);
            hasUpgrades = true;
        }
        
        // The placeholder is shown only when the loop created no rows.
        m_NoUpgrades.SetActive(hasUpgrades == false);
    }

}
