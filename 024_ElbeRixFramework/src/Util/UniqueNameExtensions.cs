using System;
using System.Collections.Generic;

namespace ElbeRix.Framework.Util
{
    public static class UniqueNameExtensions
    {
        /// <summary>
        /// The first item with a name keeps it; a later item with a name already taken is renamed
        /// to the name followed by the lowest free number (1, 2, …).
        /// </summary>
        public static IEnumerable<T> MakeUnique<T>(this IEnumerable<T> items, Func<T, string> name, Func<T, string, T> rename)
        {
            var taken = new HashSet<string>();
            foreach (var item in items)
            {
                var itemName = name(item);
                if (taken.Add(itemName))
                {
                    yield return item;
                    continue;
                }

                var number = 1;
                while (!taken.Add(itemName + number))
                {
                    number++;
                }
                yield return rename(item, itemName + number);
            }
        }
    }
}
