/*
 * Immutable pair naming the column to sort by and whether the order is descending.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
    public class GridSortingInfo
    {
        public GridSortingInfo(Guid columnId, bool descending)
        {
            ColumnId = columnId;
            Descending = descending;
        }

        public Guid ColumnId { get; }
        public bool Descending { get; }
    }
}
