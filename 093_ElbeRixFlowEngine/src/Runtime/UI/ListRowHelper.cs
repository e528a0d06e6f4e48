/*
 * Splits rows into groups by group text: each distinct text, in first-seen order, becomes one
 * group numbered from 0 that holds its rows in input order.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    internal static class ListRowHelper
    {
        public static IEnumerable<ListRowGroup<T>> CreateGroups<T>(IEnumerable<T> rows)
            where T : ListRow
        {
            // Materialized once, since the rows are scanned again for every group.
            rows = rows.ToArray();
            
            var groups = rows.Select(r => r.GroupText).Distinct().ToList();

            for (var i = 0; i < groups.Count; ++i)
            {
                var groupText = groups[i];

                yield return new ListRowGroup<T>(groupText, rows.Where(r => r.GroupText == groupText), group: i);
            }
        }
    }
}
