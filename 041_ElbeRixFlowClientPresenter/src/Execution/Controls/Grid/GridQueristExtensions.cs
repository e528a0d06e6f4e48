using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public static class GridQueristExtensions
    {
        /// <summary>
        /// Gets the row ids of a querist.
        /// </summary>
        public static IEnumerable<GridRowId> RowIds(this IGridQuerist querist)
        {
            // Rows in current display order, index 0 to NumberOfRows minus 1; lazy, so the count
            // is read when enumerated.
            return Enumerable.Range(0, querist.NumberOfRows()).Select(querist.RowIdAtIndex);
        }
    }
}
