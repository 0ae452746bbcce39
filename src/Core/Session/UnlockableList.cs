/*
 * List of items unlocked so far, kept free of duplicates by default equality. Unlock and Remove
 * change it only when an item's state actually changes, and only then raise OnItemUnlocked or
 * OnItemRemoved.
 */
using System.Collections.Generic;
using System.Linq;
using System;

public class UnlockableList<T>
{
    private List<T> m_unlocked;

    public IEnumerable<T> Unlocked => m_unlocked;

    public event Action<T> OnItemUnlocked;
    public event Action<T> OnItemRemoved;

    public UnlockableList()
    {
        m_unlocked = new List<T>();
    }

    public bool IsUnlocked(T obj)
    {
        return m_unlocked.Contains(obj);
    }

    public void Unlock(T obj)
    {
        if (!m_unlocked.Contains(obj))
        {
            m_unlocked.Add(obj);
            OnItemUnlocked?.Invoke(obj);
        }
    }

    public void Remove(T obj)
    {
        if (m_unlocked.Contains(obj))
        {
            m_unlocked.Remove(obj);
            OnItemRemoved?.Invoke(obj);
        }
    }
}
