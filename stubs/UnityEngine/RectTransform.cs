// Stand-in for UnityEngine.RectTransform (Unity engine): UI rectangle from anchors, pivot, size and anchored position.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                m_anchorMin = r.m_anchorMin;
                m_anchorMax = r.m_anchorMax;
                m_pivot = r.m_pivot;
                m_sizeDelta = r.m_sizeDelta;
            }
        }

        Rect ParentRect => m_parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 a = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
                return pr.min + Vector2.Scale(pr.size, a);
            }
        }

        public Vector2 anchorMin { get => m_anchorMin; set => KeepAnchored(() => m_anchorMin = value); }
        public Vector2 anchorMax { get => m_anchorMax; set => KeepAnchored(() => m_anchorMax = value); }
        public Vector2 pivot { get => m_pivot; set => KeepAnchored(() => m_pivot = value); }
        public Vector2 sizeDelta { get => m_sizeDelta; set => KeepAnchored(() => m_sizeDelta = value); }

        void KeepAnchored(System.Action change)
        {
            Vector2 ap = anchoredPosition;
            change();
            anchoredPosition = ap;
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)m_localPosition - AnchorReference;
            set
            {
                Vector2 p = value + AnchorReference;
                localPosition = new Vector3(p.x, p.y, m_localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect.size, m_anchorMax - m_anchorMin) + m_sizeDelta;
                if (m_parent == null && m_gameObject.GetComponent<Canvas>() is Canvas canvas && canvas.renderMode != RenderMode.WorldSpace)
                {
                    size = new Vector2(Screen.width, Screen.height) / canvas.scaleFactor;
                }
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
