// Stand-in for the DORBEDEX collection extensions (studio framework): unordered O(1) list removal, random pick.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORBEDEX
{
    public static class ListExtensions
    {
        public static void SwapRemove<T>(this List<T> list, int index)
        {
            int last = list.Count - 1;
            list[index] = list[last];
            list.RemoveAt(last);
        }

        public static bool SwapRemove<T>(this List<T> list, T item)
        {
            int index = list.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            list.SwapRemove(index);
            return true;
        }
    }

    public static class RandomExtensions
    {
        public static T NextItem<T>(this Random random, IEnumerable<T> items)
        {
            var list = items as IList<T> ?? items.ToList();
            return list.Count == 0 ? default : list[random.Next(list.Count)];
        }
    }
}
