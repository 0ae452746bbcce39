/*
 * Wraps one string-keyed dictionary of untyped values; Add throws on an existing key, where Set
 * overwrites it.
 */
using System.Collections.Generic;

/// <summary>
/// A menu context: objects stored by key. The copy constructor takes a snapshot of another context.
/// </summary>
public class ObjectCollection : IDataCollection
{
    private readonly Dictionary<string, object> m_data;

    public ObjectCollection()
    {
        m_data = new Dictionary<string, object>();
    }

    public ObjectCollection(ObjectCollection p_other)
    {
        // Copies the entries, not the objects: a later Set or Remove on one collection leaves the
        // other as it was.
        m_data = new Dictionary<string, object>(p_other.m_data);
    }

    public void Add(string p_key, object p_data)
    {
        m_data.Add(p_key, p_data);
    }

    public void Set(string p_key, object p_data)
    {
        m_data[p_key] = p_data;
    }

    public bool Remove(string p_key)
    {
        return m_data.Remove(p_key);
    }

    public bool ContainsKey(string p_key)
    {
        return m_data.ContainsKey(p_key);
    }

    public object Get(string p_key)
    {
        // A missing key and a key stored with null both give null; ContainsKey tells them apart.
        return m_data.TryGetValue(p_key, out object data) ? data : null;
    }

    public void Clear()
    {
        m_data.Clear();
    }
}
