// Stand-in for DORBEDEX.Unity.PrefabPool<T> (studio framework): instances of a prefab under a parent, deactivated
// on release and reactivated on the next Activate.
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity
{
    public class PrefabPool<T> where T : Component
    {
        private readonly GameObject m_parent;
        private readonly T m_prefab;
        private readonly List<T> m_active = new List<T>();
        private readonly Stack<T> m_free = new Stack<T>();

        public PrefabPool(GameObject parent, T prefab)
        {
            m_parent = parent;
            m_prefab = prefab;
        }

        public T Activate()
        {
            T item;
            if (m_free.Count > 0)
            {
                item = m_free.Pop();
            }
            else
            {
                item = Object.Instantiate(m_prefab);
                if (m_parent != null)
                {
                    item.transform.SetParent(m_parent.transform, false);
                }
            }
            item.gameObject.SetActive(true);
            m_active.Add(item);
            return item;
        }

        public void Release(T item)
        {
            if (item == null || !m_active.Remove(item))
            {
                return;
            }
            item.gameObject.SetActive(false);
            m_free.Push(item);
        }

        public void ReleaseAll()
        {
            foreach (T item in m_active)
            {
                item.gameObject.SetActive(false);
                m_free.Push(item);
            }
            m_active.Clear();
        }

        // Forgets the active instances (they stay in the scene) and destroys the unused ones.
        public void ClearKeepActive()
        {
            foreach (T item in m_free)
            {
                Object.Destroy(item.gameObject);
            }
            m_free.Clear();
            m_active.Clear();
        }
    }
}
