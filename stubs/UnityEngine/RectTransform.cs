// Stand-in for UnityEngine.RectTransform (Unity engine): UI rectangle from anchors, pivot, size and anchored position.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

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

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(anchoredPosition.x, anchoredPosition.y, m_localPosition.z);
            set
            {
                anchoredPosition = value;
                localPosition = new Vector3(m_localPosition.x, m_localPosition.y, value.z);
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

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                Vector2 ap = anchoredPosition + Vector2.Scale(offset, Vector2.one - m_pivot);
                m_sizeDelta -= offset;
                anchoredPosition = ap;
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                Vector2 ap = anchoredPosition + Vector2.Scale(offset, m_pivot);
                m_sizeDelta += offset;
                anchoredPosition = ap;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 sd = m_sizeDelta;
            int i = (int)axis;
            sd[i] = size - ParentRect.size[i] * (m_anchorMax[i] - m_anchorMin[i]);
            sizeDelta = sd;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            Matrix4x4 m = localToWorldMatrix;
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = m.MultiplyPoint3x4(fourCornersArray[i]);
            }
        }
    }
}
