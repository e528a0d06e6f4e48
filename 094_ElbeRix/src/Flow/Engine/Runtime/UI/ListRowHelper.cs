using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    internal static class ListRowHelper
    {
        /// <summary>
        /// Splits rows into one group per distinct GroupText, and rows inside a group keep their
        /// input order. For example, rows with groups X, Y, X give group X with rows one and three,
        /// and group Y with row two.
        /// </summary>
        public static IEnumerable<ListRowGroup<T>> CreateGroups<T>(IEnumerable<T> rows) where T : ListRow
        {
            // The rows are copied to an array once, so the input is enumerated a single time even
            // though each group filters it again.
            rows = rows.ToArray();
            var groupNames = rows.Select<T, string>(RowGroupKey).Distinct();
            foreach (var groupText in groupNames)
                {
                    yield return new ListRowGroup<T>(groupText, rows.Where(r => r.GroupText == groupText));
                }
        }

        private static string RowGroupKey<T>(T r) where T : ListRow
        {
            return r.GroupText;
        }
    }
}
