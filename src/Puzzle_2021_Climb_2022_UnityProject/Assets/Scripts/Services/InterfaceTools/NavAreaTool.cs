/*
 * Previews a circular navigation area that follows the cursor. Each update outside the GUI removes
 * the previous area and creates a new one at the cursor's height. A click keeps the current area
 * by forgetting it, so the next update starts a fresh one. End removes any area that was not kept,
 * and cancel finishes.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;

public class NavAreaTool : BaseInterfaceTool
{
    private NavigationArea m_area;

    public override void Start()
    {
    }

    public override void OnUpdate(InterfaceToolContext context)
    {
        if (context.MouseIsOverGUI)
        {
            return;
        }
        
        if (m_area != null)
        {
            Game.NavigationGeometryService.RemoveArea(m_area);
            m_area = null;
        }
        
        if (context.HasCursorPosition)
        {
            Polygon polygon = PolygonHelper.FromCircle(context.CursorPosition2D, 15, 16);
            m_area = Game.NavigationGeometryService.CreateArea(polygon, context.CursorPosition3D.y);
        }
    }

    public override void OnClick(InterfaceToolContext context)
    {
        m_area = null;
    }

    public override void OnCancel(InterfaceToolContext context)
    {
        Finished = true;
    }

    public override void End()
    {
        if (m_area != null)
        {
            Game.NavigationGeometryService.RemoveArea(m_area);
            m_area = null;
        }
    }
}
