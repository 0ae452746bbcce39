/*
 * Rebuilds the toggle list from scratch on each Inflate. Old children are destroyed, then one
 * toggle is created per upgrade that is not locked. Its starting state comes from Active, and its
 * changes go to Activate or Deactivate on the controller.
 */
using System.Collections.Generic;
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
            // DestroyImmediate empties the root at once, rather than at frame end as Destroy
            // would, so the old toggles are gone before the new ones are added.
            DestroyImmediate(m_UpgradesRoot.GetChild(i).gameObject);
        }

        foreach (KeyValuePair<BuildingUpgradeDefinition, BuildingUpgradeController.UpgradeState> pair in a_target.Upgrades)
        {
            if (pair.Value == BuildingUpgradeController.UpgradeState.Locked)
            {
                continue;
            }
            // Each callback captures its own upgrade and the controller given to this Inflate.
            BuildingUpgradeDefinition upgrade = pair.Key;
            SelectionToggleWidget instance = Instantiate(m_UpgradeModel, m_UpgradesRoot);
            instance.GetComponentInChildren<TextMeshProUGUI>().text = upgrade.NameLocalized;
            instance.Inflate(pair.Value == BuildingUpgradeController.UpgradeState.Active);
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
