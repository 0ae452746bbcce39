// Stand-in for UnityEngine.UI.CanvasScaler, GraphicRaycaster and ScrollRect (Unity UI): components that UI views
// carry; they keep their settings (no scaling, raycasting or scrolling is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        [SerializeField] private ScaleMode m_UiScaleMode;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public ScaleMode uiScaleMode
        {
            get => m_UiScaleMode;
            set => m_UiScaleMode = value;
        }

        public Vector2 referenceResolution
        {
            get => m_ReferenceResolution;
            set => m_ReferenceResolution = value;
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private Vector2 m_NormalizedPosition = Vector2.one;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set => m_NormalizedPosition = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
        }

        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value);
        }
    }
}
