// Stand-in for DORBEDEX's IterationBuffer<T> (studio framework): a growable array reused between frames; Append adds a
// fresh item. Callers import no DORBEDEX namespace, so it lives in the global namespace. Items of a class type exist
// before use and are kept for reuse.
using System;
using System.Collections;
using System.Collections.Generic;

public class IterationBuffer<T> : IEnumerable<T>
{
    private static readonly bool s_createItems = !typeof(T).IsValueType && !typeof(T).IsAbstract
        && typeof(T).GetConstructor(Type.EmptyTypes) != null;

    public T[] Items;
    public int Count { get; private set; }

    public IterationBuffer() : this(16)
    {
    }

    public IterationBuffer(int capacity)
    {
        Items = new T[capacity];
        CreateItems(0);
    }

    public int Append()
    {
        if (Count == Items.Length)
        {
            int old = Items.Length;
            Array.Resize(ref Items, Math.Max(4, old * 2));
            CreateItems(old);
        }
        if (!s_createItems)
        {
            Items[Count] = default;
        }
        return Count++;
    }

    public void Clear()
    {
        Count = 0;
    }

    // The last item takes the removed one's place; the removed item is kept past Count for reuse.
    public void SwapRemove(int index)
    {
        Count--;
        (Items[index], Items[Count]) = (Items[Count], Items[index]);
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < Count; i++)
        {
            yield return Items[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private void CreateItems(int from)
    {
        if (!s_createItems)
        {
            return;
        }
        for (int i = from; i < Items.Length; i++)
        {
            Items[i] = Activator.CreateInstance<T>();
        }
    }
}
