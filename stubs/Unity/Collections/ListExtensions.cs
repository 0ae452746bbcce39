// Stand-in for Unity.Collections.ListExtensions (Unity Collections package): O(1) removal from a List<T>.
using System.Collections.Generic;

namespace Unity.Collections
{
    public static class ListExtensions
    {
        public static void RemoveAtSwapBack<T>(this List<T> list, int index)
        {
            int last = list.Count - 1;
            list[index] = list[last];
            list.RemoveAt(last);
        }
    }
}
