/*
 * Scene component that describes a flat rectangular terrain zone for a building and keeps it in
 * step with its transform. The zone values live in a serialized TerrainModificationZone, and the
 * inspector properties read and write it directly. UpdateZone copies position, facing and height
 * into the zone before it is handed out through Modifier or drawn. ExecuteInEditMode makes Start
 * run in the editor too.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using DORBEDEX.Unity;

namespace SpiritLand.BuildingSystem
{
    [ExecuteInEditMode]
    public class TerrainFlatComponent : SerializedMonoBehaviour, ITerrainModifierComponent
    {
        [SerializeField]
        [HideInInspector]
        TerrainModificationZone m_zone;
        /// <summary>
        /// Refreshes the zone from the transform on every read, so a moved or rotated object is
        /// reported where it currently is.
        /// </summary>
        public ITerrainModifier Modifier
        {
            get
            {
                UpdateZone();
                return m_zone;
            }
        }


        /// <summary>
        /// These properties hold no state of their own; they forward to m_zone, which is what gets
        /// serialized.
        /// </summary>
        [TitleGroup("Parameters")]
        [ShowInInspector]
        public float Width
        {
            get
            {
                return m_zone.Width;
            }
            set
            {
                m_zone.Width = value;
            }
        }

        [ShowInInspector]
        public float Length
        {
            get
            {
                return m_zone.Length;
            }

            set
            {
                m_zone.Length = value;
            }
        }

        [ShowInInspector]
        public float FadeDistance
        {
            get
            {
                return m_zone.FadeDistance;
            }
            set
            {
                m_zone.FadeDistance = value;
            }
        }

        [ShowInInspector]
        public Vector2 Offset
        {
            get
            {
                return m_zone.Offset;
            }
            set
            {
                m_zone.Offset = value;
            }
        }

        [ShowInInspector]
        public bool Absolute
        {
            get
            {
                return m_zone.AbsoluteHeight;
            }
            set
            {
                m_zone.AbsoluteHeight = value;
            }
        }



        void Start()
        {
            UpdateZone();
        }

        /// <summary>
        /// The zone's center is the object's horizontal position, and its height is the object's y.
        /// </summary>
        void UpdateZone()
        {
            m_zone.Center = transform.position.ToHorizontal();
            m_zone.Direction = transform.forward.ToHorizontal().OrthogonalRight();
            m_zone.Height = transform.transform.position.y;
            // Bounds are rebuilt from the current Width and Length, so they are only current after
            // this runs; every Modifier read runs it.
            m_zone.Bounds = new DORBEDEX.Unity.Geometry.Bounds2D(m_zone.Center, m_zone.Width, m_zone.Length);
        }

        /// <summary>
        /// Draws the offset marker and the zone outline, with Length along Direction and Width
        /// across it. With Width 4 and Length 10, the corners lie 2 units either side of the center
        /// across Direction and 5 units either side along it.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            UpdateZone();
            var center = m_zone.Center.FromHorizontal(transform.position.y);
            var dir = m_zone.Direction.FromHorizontal();
            var dirOrth = m_zone.Direction.OrthogonalLeft().FromHorizontal();

            // Offset is local to the zone: x moves along Direction and y moves across it.
            var offset = dir * Offset.x + dirOrth * Offset.y;

            Gizmos.color = DORBEDEX.Unity.ColorPalette.YellowGreen;
            Gizmos.DrawWireSphere(center + offset, 1.75f);
            Gizmos.DrawLine(center - dirOrth * Width * 0.5f - dir * Length * 0.5f, center - dirOrth * Width * 0.5f + dir * Length * 0.5f);
            Gizmos.DrawLine(center + dirOrth * Width * 0.5f - dir * Length * 0.5f, center + dirOrth * Width * 0.5f + dir * Length * 0.5f);
            Gizmos.DrawLine(center - dirOrth * Width * 0.5f - dir * Length * 0.5f, center + dirOrth * Width * 0.5f - dir * Length * 0.5f);
            Gizmos.DrawLine(center - dirOrth * Width * 0.5f + dir * Length * 0.5f, center + dirOrth * Width * 0.5f + dir * Length * 0.5f);
        }
    }
}
