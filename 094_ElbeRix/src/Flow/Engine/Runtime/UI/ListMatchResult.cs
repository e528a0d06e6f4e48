/*
 * Holds the rows found by a list match and the name of the column they matched on.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
    public class ListMatchResult
    {
        internal ListMatchResult(string matchColumn, IEnumerable<SelectableListRow> rows)
        {
            MatchedColumn = matchColumn;
            // The rows are copied to an array, so later changes to the source do not affect the
            // result, and Add or Remove on Rows throws.
            Rows = rows.ToArray();
        }

        internal static ListMatchResult None()
        {
            // Gives an empty column name and no rows.
            return new ListMatchResult("", Enumerable.Empty<SelectableListRow>());
        }

        public string MatchedColumn { get; private set; }
        public IList<SelectableListRow> Rows { get; private set; }
    }
}
