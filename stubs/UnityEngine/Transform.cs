// Stand-in for UnityEngine.Transform (Unity engine): hierarchy with real local/world transforms.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform() { }

        internal virtual void CopyFrom(Transform other)
        {
            m_localPosition = other.m_localPosition;
            m_localRotation = other.m_localRotation;
            m_localScale = other.m_localScale;
        }

        public bool hasChanged { get; set; } = true;
        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(m_children).GetEnumerator();

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null)
                {
                    t = t.m_parent;
                }
                return t;
            }
        }

        public Vector3 localPosition { get => m_localPosition; set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_localRotation; set { m_localRotation = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get => m_localScale; set { m_localScale = value; hasChanged = true; } }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 position) => localToWorldMatrix.MultiplyPoint3x4(position);
        public Vector3 InverseTransformPoint(Vector3 position) => worldToLocalMatrix.MultiplyPoint3x4(position);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            bool wasActive = m_gameObject.activeInHierarchy;
            m_parent = p;
            if (p != null)
            {
                p.m_children.Add(this);
                m_gameObject.MoveToScene(p.m_gameObject.m_scene);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            hasChanged = true;
            if (wasActive != m_gameObject.activeInHierarchy)
            {
                Engine.SyncTree(m_gameObject);
            }
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        /// <summary>
        /// Only a child is reordered here, and a root transform is left as it is, while Unity also
        /// reorders a scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
            }
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }
    }
}
