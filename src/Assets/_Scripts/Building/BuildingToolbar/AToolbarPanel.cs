using System.Collections.Generic;
using SpiritLand.BuildingSystem;
using UnityEngine;

/// <summary>
/// A tab of the building toolbar: lists its items, follows the buildings unlocked in the game session,
/// and gives the tool of the item the player activates to the interface
/// </summary>
public abstract class AToolbarPanel : MonoBehaviour
{
    private List<ToolbarPanelItem> m_items = new List<ToolbarPanelItem>();
    private GameplaySession m_session;

    public abstract void Inflate();

    public virtual void OnBuildingUnlocked(BuildingDescriptor a_descriptor)
    {
    }

    protected void AddItem(ToolbarPanelItem a_item)
    {
        m_items.Add(a_item);
        a_item.OnActivate += OnItemActivated;
    }

    protected virtual void OnEnable()
    {
        // The panel may be shown before a game session exists (scene loading)
        if (Game.GameplaySession == null)
        {
            return;
        }

        m_session = Game.GameplaySession;
        m_session.Buildings.OnItemUnlocked += OnBuildingUnlocked;
        Inflate();
    }

    protected virtual void OnDisable()
    {
        if (m_session != null)
        {
            m_session.Buildings.OnItemUnlocked -= OnBuildingUnlocked;
            m_session = null;
        }

        foreach (ToolbarPanelItem item in m_items)
        {
            if (item.State)
            {
                item.Deactivate();
            }
        }
    }

    // The item whose tool ended (building placed, tool cancelled) is deselected: the next press starts its tool again
    private void LateUpdate()
    {
        foreach (ToolbarPanelItem item in m_items)
        {
            if (item.State && item.Tool.Finished)
            {
                item.Deactivate();
            }
        }
    }

    private void OnItemActivated(ToolbarPanelItem a_item)
    {
        foreach (ToolbarPanelItem item in m_items)
        {
            if (item != a_item && item.State)
            {
                item.Deactivate();
            }
        }

        Interface.InterfaceService.SetTool(a_item.Tool);
    }
}
