/*
 * Holds the outcome of matching a scanned value against list rows: the field that matched and the
 * matching rows, copied to an array when built.
 */
using System.Linq;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ListMatchResult
    {
        internal ListMatchResult(string matchColumn, IEnumerable<SelectableListRow> rows)
        {
            MatchedColumn = matchColumn;
            Rows = rows.ToArray();
        }
        
        /// <summary>
        /// No match: an empty column name and no rows.
        /// </summary>
        internal static ListMatchResult None() => new ListMatchResult("", Enumerable.Empty<SelectableListRow>());

        public string MatchedColumn { get; private set; }
        public IReadOnlyList<SelectableListRow> Rows { get; private set; }
    }
}
