/*
 * Checks, one row at a time, whether a sequence of grid rows is already sorted on a column in the
 * given direction. Callers pass rows in display order to Next. Only the previous row is kept, and
 * checking stops at the first pair out of order. HasSeenDifferences tells an all-equal run apart
 * from a truly ordered one.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Engine.Model.UI.Grid
{
    public class GridColumnSortFinder
    {
        private readonly IComparer<GridRow> _comparer;
        private GridRow _previous;

        public GridColumnSortFinder(Guid columnId, IComparer<GridRow> comparer, bool descending)
        {
            _comparer = comparer;
            _previous = null;
            IsStillSorted = true;
            ColumnId = columnId;
            Descending = descending;
        }

        public Guid ColumnId { get; }

        public bool Descending { get; }

        public bool IsStillSorted { get; private set; }

        public bool HasSeenDifferences { get; private set; }

        /// <summary>
        /// Example, ascending with a comparer that orders by value: rows 1, 1, 2 leave
        /// IsStillSorted true and set HasSeenDifferences on the third row. Rows 2, 1 turn
        /// IsStillSorted false, and all later rows are ignored. A single row leaves both flags at
        /// their starting values.
        /// </summary>
        public void Next(GridRow row)
        {
            if (!IsStillSorted)
            {
                return;
            }
            if (_previous != null)
            {
                bool different;
                if (IsSuccessorOrEqual(_previous, row, out different))
                {
                    HasSeenDifferences = different || HasSeenDifferences;
                }
                else
                {
                    IsStillSorted = false;
                }
            }
            _previous = row;
        }

        private bool IsSuccessorOrEqual(GridRow first, GridRow second, out bool different)
        {
            int comparisonResult = _comparer.Compare(first, second);
            different = false;
            if (comparisonResult == 0)
            {
                return true;
            }
            different = true;
            if (Descending)
            {
                return comparisonResult > 0;
            }
            return comparisonResult < 0;
        }
    }
}
