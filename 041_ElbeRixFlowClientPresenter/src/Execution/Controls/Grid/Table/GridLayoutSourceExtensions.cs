/*
 * Extension methods that turn a grid layout source's column and row counts into zero-based index
 * sequences. For example, three columns yield 0, 1, 2.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public static class GridLayoutSourceExtensions
    {
        public static IEnumerable<int> ColumnIndexes(this IGridLayoutSource source) =>
            Enumerable.Range(0, source.NumberOfColumns());

        public static IEnumerable<int> RowIndexes(this IGridLayoutSource source) =>
            Enumerable.Range(0, source.NumberOfRows());
    }
}
