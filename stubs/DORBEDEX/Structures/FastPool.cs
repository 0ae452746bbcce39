// Stand-in for DORBEDEX.Structures.FastPool<T> (studio framework): hands out reusable objects, all released at once.
using System;
using System.Collections.Generic;

namespace DORBEDEX.Structures
{
    public class FastPool<T> where T : class, new()
    {
        private readonly List<T> m_items = new List<T>();
        private readonly Action<T> m_onRelease;
        private int m_used;

        public FastPool()
        {
        }

        public FastPool(Action<T> onRelease)
        {
            m_onRelease = onRelease;
        }

        public T Take()
        {
            if (m_used == m_items.Count)
            {
                m_items.Add(new T());
            }
            return m_items[m_used++];
        }

        public void ReleaseAll()
        {
            if (m_onRelease != null)
            {
                for (int i = 0; i < m_used; i++)
                {
                    m_onRelease(m_items[i]);
                }
            }
            m_used = 0;
        }
    }
}
