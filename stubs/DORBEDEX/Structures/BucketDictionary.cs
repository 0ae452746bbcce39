// Stand-in for DORBEDEX.Structures.BucketDictionary<K, V> (studio framework): a multimap, empty for unknown keys.
using System;
using System.Collections.Generic;

namespace DORBEDEX.Structures
{
    public class BucketDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> m_buckets = new Dictionary<TKey, List<TValue>>();

        public IEnumerable<TValue> this[TKey key]
        {
            get { return m_buckets.TryGetValue(key, out var bucket) ? bucket : Array.Empty<TValue>(); }
        }

        public void Add(TKey key, TValue value)
        {
            if (!m_buckets.TryGetValue(key, out var bucket))
            {
                bucket = new List<TValue>();
                m_buckets.Add(key, bucket);
            }
            bucket.Add(value);
        }

        public bool Remove(TKey key, TValue value)
        {
            if (!m_buckets.TryGetValue(key, out var bucket) || !bucket.Remove(value))
            {
                return false;
            }
            if (bucket.Count == 0)
            {
                m_buckets.Remove(key);
            }
            return true;
        }

        public bool ContainsKey(TKey key)
        {
            return m_buckets.ContainsKey(key);
        }

        public void RemoveKey(TKey key)
        {
            m_buckets.Remove(key);
        }
    }
}
