/*
 * Holds an immutable sort setting, made of a column index and a direction, and the rule for
 * cycling it when a column is selected.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    /// <summary>
    /// Sorting.
    /// </summary>
    public class GridSorting
    {
        public GridSorting(int columnIndex, bool descending)
        {
            ColumnIndex = columnIndex;
            Descending = descending;
        }

        /// <summary>
        /// With allowUnsorted, selecting the sorted column again cycles ascending, then descending,
        /// then no sorting. For example, column 2 ascending becomes column 2 descending, and a
        /// further selection gives no sorting. A different or absent previous setting gives
        /// ascending on the selected column. Without allowUnsorted the direction just toggles, and
        /// some sorting is always returned.
        /// </summary>
        public static IMaybe<GridSorting> Cycle(int selectedColumnIndex,
            IMaybe<GridSorting> previous, bool allowUnsorted)
        {
            if (allowUnsorted)
            {
                return previous.Where(p => p.ColumnIndex == selectedColumnIndex)
                    .Select(p => !p.Descending
                        ? new GridSorting(selectedColumnIndex, true).ToSome()
                        : Actually.No<GridSorting>())
                    .Otherwise(() => new GridSorting(selectedColumnIndex, false).ToSome());
            }

            return previous.Where(p => p.ColumnIndex == selectedColumnIndex)
                .Select(p => new GridSorting(selectedColumnIndex, !p.Descending))
                .Otherwise(() => new GridSorting(selectedColumnIndex, false))
                .ToSome();
        }

        public int ColumnIndex { get; }

        public bool Descending { get; }
    }
}
