/*
 * Hover raycasts from the main camera show the help box of the hovered HelpBoxReceiver3D and hide
 * the previous one. Clicks raycast the agent and building selection layers separately and select
 * the closer hit, favouring agents by 1.5 units, or deselect when nothing is hit. Cancel
 * deselects.
 */
using DORBEDEX.Unity;
using UnityEngine;

public class SelectionTool : BaseInterfaceTool
{
    public override void Start()
    {
    }

    HelpBoxReceiver m_helpBoxReceiver;

    public override void OnUpdate(InterfaceToolContext context)
    {
        if (context.MouseIsOverGUI)
        {
            SetHelpBoxReceiver(null);
            return;
        }

        HelpBoxReceiver3D hoveredHelpBoxReceiver = null;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit raycastHit))
        {
            hoveredHelpBoxReceiver = raycastHit.collider.GetComponentInParent<HelpBoxReceiver3D>();
        }
        
        SetHelpBoxReceiver(hoveredHelpBoxReceiver);
    }

    /// <summary>
    /// Changes the help box only when the receiver differs, hiding the old one before showing the
    /// new. Passing null hides the current one.
    /// </summary>
    private void SetHelpBoxReceiver(HelpBoxReceiver m_helpBox)
    {
        if (m_helpBoxReceiver == m_helpBox)
        {
            return;
        }

        if (m_helpBoxReceiver != null)
        {
            m_helpBoxReceiver.Hide();
        }

        m_helpBoxReceiver = m_helpBox;

        if (m_helpBoxReceiver != null)
        {
            m_helpBoxReceiver.Show();
        }
    }

    public override void OnClick(InterfaceToolContext context)
    {
        var (agent, agentDistance) = Raycast(LayerMask.NameToLayer("Selection_Agent"));
        var (building, buildingDistance) = Raycast(LayerMask.NameToLayer("Selection_Building"));

        // An agent wins unless it is more than 1.5 farther away than the building: agent at 11 and
        // building at 10 selects the agent, since 11 < 11.5. A missed layer reports
        // float.MaxValue, so the single hit wins, and two misses leave hovered null.
        const float k_raycastPriority = 1.5f;

        ISelectable hovered = building;
        if (agentDistance < buildingDistance + k_raycastPriority)
        {
            hovered = agent;
        }
        
        if (hovered != null)
        {
            Interface.SelectionService.Select(hovered);
        }
        else
        {
            Interface.SelectionService.Deselect();
        }
    }
    
    /// <summary>
    /// Returns the Selectable of the IRaycastTarget above the first collider hit on the layer, with
    /// the hit distance. Returns (null, float.MaxValue) when there is no hit or no target.
    /// </summary>
    private static (ISelectable, float) Raycast(int layer)
    {
        Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit raycastHit, float.MaxValue, 1 << layer))
        {
            IRaycastTarget raycastTarget = raycastHit.collider.GetComponentInParent<IRaycastTarget>();
            if (raycastTarget != null)
            {
                return (raycastTarget.Selectable, raycastHit.distance);
            }
        }
        return (null, float.MaxValue);
    }

    public override void OnCancel(InterfaceToolContext context)
    {
        Interface.SelectionService.Deselect();
    }
}
