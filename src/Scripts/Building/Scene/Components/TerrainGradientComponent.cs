/*
 * Scene component that describes a sloped terrain strip for a building, kept in a serialized
 * TerrainModificationGradient that its inspector properties read and write. The strip starts at
 * the object's position and runs along Direction, first as a flat part and then as a blend part.
 * UpdateGradient copies the transform in, and the Modifier getter calls it so every consumer gets
 * current values.
 */
using DORBEDEX.Unity.Geometry;
using Sirenix.OdinInspector;
using UnityEngine;
using DORBEDEX.Unity;

namespace SpiritLand.BuildingSystem
{
    [ExecuteInEditMode]
    public class TerrainGradientComponent : SerializedMonoBehaviour, ITerrainModifierComponent
    {
        [SerializeField]
        [HideInInspector]
        TerrainModificationGradient m_gradient;
        public ITerrainModifier Modifier
        {
            get
            {
                UpdateGradient();
                return m_gradient;
            }
        }


        [TitleGroup("Parameters")]
        [ShowInInspector]
        public float Width
        {
            get
            {
                return m_gradient.Width;
            }
            set
            {
                m_gradient.Width = value;
            }
        }

        [ShowInInspector]
        public float FlatLength
        {
            get
            {
                return m_gradient.FlatLength;
            }

            set
            {
                m_gradient.FlatLength = value;
            }
        }

        [ShowInInspector]
        public float BlendLength
        {
            get
            {
                return m_gradient.BlendLength;
            }
            set
            {
                m_gradient.BlendLength = value;
            }
        }

        [ShowInInspector]
        public float FadeDistance
        {
            get
            {
                return m_gradient.FadeDistance;
            }
            set
            {
                m_gradient.FadeDistance = value;
            }
        }

        void Start()
        {
            UpdateGradient();
        }

        void UpdateGradient()
        {
            m_gradient.BasePosition = transform.position.ToHorizontal();
            m_gradient.Direction = transform.forward.ToHorizontal().OrthogonalRight();
            m_gradient.Height = transform.transform.position.y;
            // The bounds cover the whole strip, flat plus blend: with FlatLength 4 and BlendLength
            // 6 they are 10 long and Width wide, built from BasePosition.
            m_gradient.Bounds = new DORBEDEX.Unity.Geometry.Bounds2D(m_gradient.BasePosition, m_gradient.Width, m_gradient.FlatLength + m_gradient.BlendLength);
        }

        /// <summary>
        /// Draws from the BasePosition and Direction last stored by UpdateGradient, without
        /// refreshing them here. The two side lines run the full length from the base edge.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            var center = m_gradient.BasePosition.FromHorizontal(transform.position.y);
            var dir = m_gradient.Direction.FromHorizontal();
            var dirOrth = m_gradient.Direction.OrthogonalLeft().FromHorizontal();

            var totalLength = FlatLength + BlendLength;

            Gizmos.color = DORBEDEX.Unity.ColorPalette.YellowGreen;
            Gizmos.DrawLine(center - dirOrth * Width * 0.5f, center - dirOrth * Width * 0.5f + dir * totalLength);
            Gizmos.DrawLine(center + dirOrth * Width * 0.5f, center + dirOrth * Width * 0.5f + dir * totalLength);

            // Cross lines mark the blend part every 1.5 units and fade out. For BlendLength 5,
            // stepCount is about 3.33, so i runs from 0 to 3: lines at FlatLength plus 0, 1.5, 3
            // and 4.5, with alpha 1, 0.7, 0.4 and 0.1.
            const float step = 1.5f;
            float stepCount = (float)BlendLength / step;
            for (int i = 0; i < stepCount; i++)
            {
                var l = FlatLength + i * step;
                // Only alpha changes; the palette color's red, green and blue carry over from the
                // previous line.
                Gizmos.color = new Color(Gizmos.color.r, Gizmos.color.g, Gizmos.color.b, 1 - i / (float) stepCount);
                Gizmos.DrawLine(center - dirOrth * Width * 0.5f + dir * l, center + dirOrth * Width * 0.5f + dir * l);
            }
        }
    }
}
