using UnityEngine;
using TMPro;
using SpiritLand.BuildingSystem;

// The upgrades that research made available on the selected building: one toggle each, with which the player
// activates or deactivates it (BuildingUpgradeController).
public class SelectionUpgradesWidget : MonoBehaviour
{
    [SerializeField] private Transform m_UpgradesRoot;
    [SerializeField] private SelectionToggleWidget m_UpgradeModel;

    public void Inflate(BuildingUpgradeController a_target)
    {
        for (int i = m_UpgradesRoot.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_UpgradesRoot.GetChild(i).gameObject);
        }

        foreach (BuildingUpgradeDefinition upgrade in a_target.Upgrades.Keys)
        {
            if (a_target.Upgrades[upgrade] == BuildingUpgradeController.UpgradeState.Locked)
            {
                continue;
            }
            SelectionToggleWidget instance = Instantiate(m_UpgradeModel, m_UpgradesRoot);
            instance.GetComponentInChildren<TextMeshProUGUI>().text = upgrade.NameLocalized;
            instance.Inflate(a_target.Upgrades[upgrade] == BuildingUpgradeController.UpgradeState.Active);
            instance.OnStateChangedCallback = (bool a_active) =>
            {
                if (a_active)
                {
                    a_target.Activate(upgrade);
                }
                else
                {
                    a_target.Deactivate(upgrade);
                }
            };
        }
    }
}
