/*
 * Adds the points of a slope one by one. Each Update removes the previous preview point and snaps
 * the cursor. Unless the target is the last point, it adds a virtual point in the computed
 * direction and rebuilds the geometry. Click acts on the snap kept from that Update: a free point
 * is added and the state stays, while a snap to the last point, a path or a zone ends the slope
 * and switches to ModifyGeometry. Cancel steps back one point at a time.
 */
using DORBEDEX.Unity.Geometry.Curves;
using Vector2 = UnityEngine.Vector2;

namespace Snowtopia.Slope.Construction
{
    /// <summary>
    /// Second state of the slope tool: add the points of the slope; a point on a path, a path node or a zone border,
    /// or a click on the last point, ends the slope. The point under the cursor is previewed as a virtual point.
    /// </summary>
    public class PlacePoint : ISubInterfaceTool<SlopeCreationTool>
    {
        public SlopeCreationTool SlopeCreationTool { get; set; }

        private CursorSnapResult m_snap;
        private bool m_onLastPoint;
        private Vector2 m_direction;

        public void Start()
        {
            m_snap = null;
        }

        public void Update(InterfaceToolContext context)
        {
            RemovePreview();

            m_snap = null;
            if (!context.HasCursorPosition)
            {
                this.SlopeCreationTool.RebuildGeometryFromControlPoints();
                return;
            }

            SlopeCreationPoints points = this.SlopeCreationTool.SlopeCreationPoints;
            // Reads index Count - 1, so at least one point, the start placed by PlaceStart, must
            // exist.
            CurveControlPoint2D last = points.Points[points.Points.Count - 1];

            m_snap = this.SlopeCreationTool.Cursor.Snap(context.CursorPosition2D);
            IgnoreSnapOnStart(points.Start, context.CursorPosition2D);

            // Needs at least two points, so the lone start point never counts as a place to end
            // the slope.
            m_onLastPoint = points.Points.Count > 1 && this.SlopeCreationTool.Cursor.SnapToPoint(context.CursorPosition2D, last.Position);
            Vector2 target = m_onLastPoint ? last.Position : m_snap.Position;
            m_direction = GetDirection(last, target);

            // No preview is added within 0.1 units of the last point (squared 0.01): a target 0.05
            // away gives 0.0025 and adds none.
            if (!m_onLastPoint && (target - last.Position).sqrMagnitude > 0.01f)
            {
                this.SlopeCreationTool.SlopeCreationBuilder.AddVirtualPoint(target, m_direction);
            }

            this.SlopeCreationTool.RebuildGeometryFromControlPoints();

            bool ends = m_onLastPoint || m_snap.PathSnap != null || m_snap.ZoneSnap != null;
            PlaceStart.ShowCursor(this.SlopeCreationTool, target, ends);
            PlaceStart.DrawPlacements(context.CursorPosition2D, this.SlopeCreationTool.Cursor.SnapDistance);
        }

        public void Click(InterfaceToolContext context)
        {
            // A point that makes the slope break a validation rule is refused
            if (m_snap == null || !this.SlopeCreationTool.IsValid)
            {
                return;
            }

            // Removes the virtual point from the last Update, so the real point or the ending is
            // added after the placed points only.
            RemovePreview();

            SlopeCreationPointsBuilder builder = this.SlopeCreationTool.SlopeCreationBuilder;
            if (m_onLastPoint)
            {
                builder.EndAtLastPoint();
            }
            else if (m_snap.PathSnap != null)
            {
                builder.EndOnPath(m_snap.PathSnap);
            }
            else if (m_snap.ZoneSnap != null)
            {
                builder.EndOnZone(m_snap.ZoneSnap);
            }
            else
            {
                // A free point returns here with the state unchanged; only the ending branches
                // reach the switch to ModifyGeometry.
                builder.AddPoint(m_snap.Position, m_direction);
                this.SlopeCreationTool.RebuildGeometryFromControlPoints();
                return;
            }

            this.SlopeCreationTool.RebuildGeometryFromControlPoints();
            this.SlopeCreationTool.CurrentState = SlopeCreationTool.State.ModifyGeometry;
        }

        public void Cancel(InterfaceToolContext context)
        {
            RemovePreview();

            // Removing the start empties the list, which cancels the whole tool.
            this.SlopeCreationTool.SlopeCreationBuilder.RemoveLastPoint();
            if (this.SlopeCreationTool.SlopeCreationPoints.Points.Count == 0)
            {
                this.SlopeCreationTool.CurrentState = SlopeCreationTool.State.Canceled;
            }

            this.SlopeCreationTool.RebuildGeometryFromControlPoints();
        }

        public void End()
        {
            RemovePreview();
        }

        private void RemovePreview()
        {
            SlopeCreationPoints points = this.SlopeCreationTool.SlopeCreationPoints;
            // A real last point is left alone, so calling this with no preview present changes
            // nothing.
            if (points.Virtual.Count > 0 && points.Virtual[points.Virtual.Count - 1])
            {
                this.SlopeCreationTool.SlopeCreationBuilder.RemoveLastPoint();
            }
        }

        /// <summary>
        /// A slope does not end where it starts: the path, node or zone of the start is not snapped to
        /// </summary>
        private void IgnoreSnapOnStart(SlopePathExtremity a_start, Vector2 a_cursor)
        {
            PathSnapInfo pathSnap = m_snap.PathSnap;
            bool onStartPath = pathSnap != null && ((a_start.Path != null && pathSnap.Path == a_start.Path) || (a_start.PathNode != null && pathSnap.PathNode == a_start.PathNode));
            bool onStartZone = m_snap.ZoneSnap != null && m_snap.ZoneSnap.AreaGroup == a_start.AreaGroup;

            if (onStartPath || onStartZone)
            {
                // A plain snap at the raw cursor has no path or zone, so the point is placed
                // freely instead of ending the slope.
                m_snap = new CursorSnapResult { Position = a_cursor };
            }
        }

        /// <summary>
        /// Follows a snapped path, or enters a zone against its border normal. When the last point
        /// has no direction it aims straight at the target; otherwise it uses
        /// SlopeCurveHelper.CursorDirection.
        /// </summary>
        private Vector2 GetDirection(CurveControlPoint2D a_last, Vector2 a_target)
        {
            if (m_snap.PathSnap != null)
            {
                return m_snap.PathSnap.Direction;
            }

            if (m_snap.ZoneSnap != null)
            {
                return -m_snap.ZoneSnap.Normal;
            }

            if (a_last.Direction.sqrMagnitude < 0.0001f)
            {
                return (a_target - a_last.Position).normalized;
            }

            return SlopeCurveHelper.CursorDirection(a_last.Position, a_last.Direction, a_target);
        }
    }
}
