/*
 * Changes a list and reports the change as an UpdateRange.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class ListExtensions
    {
        public static UpdateRange RemoveAndGetRange<T>(this IList<T> list, T item)
        {
            // Only the first equal item is removed: an item at index 3 yields (3, 1, 0), and a
            // missing item yields Empty.
            var index = list.IndexOf(item);
            if (index >= 0)
            {
                list.RemoveAt(index);
                return new UpdateRange(index, 1, 0);
            }

            return UpdateRange.Empty;
        }

        public static UpdateRange AddAndGetRange<T>(this IList<T> list, T item)
        {
            list.Add(item);
            // A list of four items becomes five, giving (4, 0, 1).
            return new UpdateRange(list.Count - 1, 0, 1);
        }
    }
}
