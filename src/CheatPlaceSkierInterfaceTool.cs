/*
 * Interface tool that, on each click with a cursor position, creates a new visitor from the fixed
 * profile and teleports it to the clicked point.
 */
using DORBEDEX.Unity.Framework;
using DORBEDEX.Unity.Geometry;
using UnityEngine;

public class CheatPlaceSkierInterfaceTool : BaseInterfaceTool {
    VisitorProfile m_profile;

    public CheatPlaceSkierInterfaceTool(VisitorProfile profile) {
        m_profile = profile;
    }

    public override void OnClick(InterfaceToolContext context) {
        // Without a cursor position there is nowhere to place the visitor, so nothing is created.
        if (!context.HasCursorPosition) {
            return;
        }

        var visitor = Game.AgentSimulation.CreateNewVisitor(m_profile, null);
        visitor.Agent.LocomotionSystem.Teleport(context.CursorPosition2D);
    }
}
