/*
 * Swaps two list elements in place and returns whether it happened. It returns false and changes
 * nothing for a null list, an index out of range, or equal indexes.
 */
using System.Collections.Generic;

namespace ElbeRix.Framework.Extensions
{
    public static class ListExtensions
    {
        public static bool Swap<T>(this List<T> list, int firstIndex, int secondIndex)
        {
            if (list == null || firstIndex < 0 || firstIndex >= list.Count || secondIndex < 0 ||
                secondIndex >= list.Count || firstIndex == secondIndex)
                return false;

            var temp = list[firstIndex];
            list[firstIndex] = list[secondIndex];
            list[secondIndex] = temp;
            return true;
        }
    }
}
