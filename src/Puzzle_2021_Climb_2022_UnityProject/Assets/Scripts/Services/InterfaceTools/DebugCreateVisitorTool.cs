/*
 * On a click over the world, spawns a visitor with the profile given at construction and teleports
 * it to the cursor. Update does nothing, and this tool never sets Finished.
 */
using System.Linq;
using UnityEngine;

public class DebugCreateVisitorTool : BaseInterfaceTool
{
    private VisitorProfile m_profile;
    
    public DebugCreateVisitorTool(VisitorProfile profile)
    {
        m_profile = profile;
    }

    public override void OnUpdate(InterfaceToolContext context)
    {
    }

    public override void OnClick(InterfaceToolContext context)
    {
        if (!context.HasCursorPosition || context.MouseIsOverGUI)
        {
            return;
        }

        NavigationNode teleportNode = null;

        // Finds the area group under the cursor, then the first zone built on that group. If no
        // zone matches, teleportNode stays null and the visitor is created without a node.
        NavigationAreaGroup areaGroup = Game.NavigationGeometryService.QueryPosition(context.CursorPosition2D);
        NavigationZone zone = Game.NavigationSystem.Zones.Values.FirstOrDefault(z => z.NavigationAreaGroup == areaGroup);

        if (zone != null)
        {
            teleportNode = zone.Nodes.FirstOrDefault();
        }
        
        Visitor visitor = Game.AgentSimulation.CreateNewVisitor(m_profile, teleportNode);
        // The teleport to the exact cursor point runs whether or not a zone was found.
        visitor.Agent.LocomotionSystem.Teleport(context.CursorPosition2D);
    }
}
