using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Misc.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True for a null sequence as well as an empty one.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
