/*
 * Lets the player finish a new slope path. Each Update puts the cursor back in normal mode, and
 * when the cursor snaps to the path's end it moves the cursor object onto the terrain there,
 * switches it to confirmation mode and flags the end as selected. Click completes the slope only
 * while that flag is set, so it relies on Update having run for the current cursor position.
 * Cancel removes the builder's last point and goes back to placing points.
 */
using System;

using DORBEDEX.Unity.Geometry.Curves;

using Object = UnityEngine.Object;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using DORBEDEX.Unity;
using Random = UnityEngine.Random;





namespace Snowtopia.Slope.Construction
{
    public class ModifyGeometry : ISubInterfaceTool<SlopeCreationTool>
    {
        public SlopeCreationTool SlopeCreationTool { get; set; }

        private bool m_hasPointSelected = false;
        private bool m_draggingPoint = false;
        private bool m_endSelected;

        CurveSamplePoint m_selectedPoint;
        DORBEDEX.Unity.Geometry.Curves.SampledCurve m_modifiedCurve;


        public void Start()
        {
            m_hasPointSelected = false;

        }

        public void Update(InterfaceToolContext context)
        {
            // Cleared every frame, so a click confirms only while the cursor is snapped to the end
            // in this frame.
            m_endSelected = false;


            this.SlopeCreationTool.CursorObject.SetMode(SlopeConstructionCursorComponent.Mode.Normal);


            if (this.SlopeCreationTool.Cursor.SnapToPoint(context.CursorPosition2D, this.SlopeCreationTool.SlopePathGeometryNew.End.Position))
            {



                this.SlopeCreationTool.CursorObject.Show();
                this.SlopeCreationTool.CursorObject.transform.position = World.Terrain.GetExactPositionAt(this.SlopeCreationTool.SlopePathGeometryNew.End.Position);
                this.SlopeCreationTool.CursorObject.SetMode(SlopeConstructionCursorComponent.Mode.Confirmation);

                m_endSelected = true;
                return;
            }



        }

        public void Click(InterfaceToolContext context)
        {

            if (m_endSelected)
            {
                this.SlopeCreationTool.CurrentState = SlopeCreationTool.State.Complete;
            }

        }
        /// <summary>
        /// Undoes the latest point, so the tool falls back one step.
        /// </summary>
        public void Cancel(InterfaceToolContext context)
        {
            this.SlopeCreationTool.SlopeCreationBuilder.RemoveLastPoint();
            this.SlopeCreationTool.CurrentState = SlopeCreationTool.State.PlacePoint;

        }

        public void End()
        {

        }




    }
}
