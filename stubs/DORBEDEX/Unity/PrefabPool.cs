// Stand-in for DORBEDEX.Unity.PrefabPool<T> (studio framework): instances of a prefab under a parent, deactivated
// and put back under the parent on release, handed out again in the order they were released.
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity
{
    public class PrefabPool<T> where T : Component
    {
        private readonly GameObject m_parent;
        private readonly T m_prefab;
        private readonly List<T> m_active = new List<T>();
        private readonly Queue<T> m_free = new Queue<T>();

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
                item = m_free.Dequeue();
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
            Free(item);
        }

        public void ReleaseAll()
        {
            foreach (T item in m_active)
            {
                item.gameObject.SetActive(false);
                Free(item);
            }
            m_active.Clear();
        }

        // A free item waits under the pool's parent, as a new one does.
        private void Free(T item)
        {
            if (m_parent != null)
            {
                item.transform.SetParent(m_parent.transform, false);
            }
            m_free.Enqueue(item);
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
