/*
 * Places the first point of a slope. Update snaps the cursor, shows the construction cursor and
 * highlights nearby connection spots. Click turns the last snap into a start on a path, on a zone
 * or at a free position, then switches the tool to PlacePoint. ShowCursor and DrawPlacements are
 * shared with PlacePoint.
 */
using DORBEDEX.Unity;
using Vector2 = UnityEngine.Vector2;

namespace Snowtopia.Slope.Construction
{
    /// <summary>
    /// First state of the slope tool: place the start of the slope on a path, a path node, a zone border or anywhere
    /// </summary>
    public class PlaceStart : ISubInterfaceTool<SlopeCreationTool>
    {
        public SlopeCreationTool SlopeCreationTool { get; set; }

        private CursorSnapResult m_snap;

        public void Start()
        {
            m_snap = null;
        }

        public void Update(InterfaceToolContext context)
        {
            // Cleared each frame, so a Click after a frame with no cursor position does nothing.
            m_snap = null;
            if (!context.HasCursorPosition)
            {
                return;
            }

            m_snap = this.SlopeCreationTool.Cursor.Snap(context.CursorPosition2D);

            bool snapped = m_snap.PathSnap != null || m_snap.ZoneSnap != null;
            ShowCursor(this.SlopeCreationTool, m_snap.Position, snapped);
            DrawPlacements(context.CursorPosition2D, this.SlopeCreationTool.Cursor.SnapDistance);
        }

        public void Click(InterfaceToolContext context)
        {
            if (m_snap == null)
            {
                return;
            }

            SlopeCreationPointsBuilder builder = this.SlopeCreationTool.SlopeCreationBuilder;
            // A path snap takes priority over a zone snap when both are present.
            if (m_snap.PathSnap != null)
            {
                builder.StartOnPath(m_snap.PathSnap);
            }
            else if (m_snap.ZoneSnap != null)
            {
                builder.StartOnZone(m_snap.ZoneSnap);
            }
            else
            {
                builder.StartAtPosition(m_snap.Position);
            }

            this.SlopeCreationTool.RebuildGeometryFromControlPoints();
            this.SlopeCreationTool.CurrentState = SlopeCreationTool.State.PlacePoint;
        }

        public void Cancel(InterfaceToolContext context)
        {
            // Nothing has been placed yet, so cancelling here ends the tool directly.
            this.SlopeCreationTool.CurrentState = SlopeCreationTool.State.Canceled;
        }

        public void End()
        {
        }

        internal static void ShowCursor(SlopeCreationTool a_tool, Vector2 a_position, bool a_snapped)
        {
            a_tool.CursorObject.Show();
            // Puts the cursor on the terrain at the 2D position, taking the height from
            // World.Terrain.
            a_tool.CursorObject.transform.position = World.Terrain.GetExactPositionAt(a_position);
            // Confirmation mode marks a position that connects to a path, node or zone; in
            // PlacePoint it marks one that would end the slope.
            a_tool.CursorObject.SetMode(a_snapped ? SlopeConstructionCursorComponent.Mode.Confirmation : SlopeConstructionCursorComponent.Mode.Normal);
        }

        /// <summary>
        /// Highlights the paths, path nodes and zone borders the slope can connect to near the cursor
        /// </summary>
        internal static void DrawPlacements(Vector2 a_cursor, float a_snapDistance)
        {
            // Node, path and zone-border candidates within the snap distance are drawn in that
            // order, each with its own feedback.
            foreach (ISlopePlacement placement in SlopePlacementHelper.PlaceOnPathNode(a_cursor, a_snapDistance))
            {
                placement.DrawFeedback();
            }

            foreach (ISlopePlacement placement in SlopePlacementHelper.PlaceOnPath(a_cursor, a_snapDistance))
            {
                placement.DrawFeedback();
            }

            foreach (ISlopePlacement placement in SlopePlacementHelper.PlaceOnZoneBorder(a_cursor, a_snapDistance))
            {
                placement.DrawFeedback();
            }
        }
    }
}
