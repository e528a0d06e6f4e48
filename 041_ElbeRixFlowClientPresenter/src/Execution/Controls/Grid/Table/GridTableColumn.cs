/*
 * Represents one column of the table view by holding a table querist and a column index. Every
 * property is read from the querist on each call and is not stored.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    /// <summary>
    /// A grid table column.
    /// </summary>
    public class GridTableColumn
    {
        private readonly IGridTableQuerist _querist;
        private readonly int _index;

        /// <summary>
        /// The index is not checked here; it is passed as it is to each querist call.
        /// </summary>
        internal GridTableColumn(IGridTableQuerist querist, int index)
        {
            _querist = querist;
            _index = index;
        }

        public string Title()
        {
            return _querist.TitleOfColumn(_index);
        }


        public bool IsEditable()
        {
            return _querist.IsColumnEditable(_index);
        }

        /// <summary>
        /// Only one column can be sorted at a time. For example, sorting on column 3 descending
        /// gives Descending for the column with index 3 and None for every other column. When there
        /// is no sorting, every column gives None.
        /// </summary>
        public GridColumnSortMode SortMode()
        {
            return _querist.Sorting()
                .Select(s => s.ColumnIndex != _index
                    ? GridColumnSortMode.None
                    : s.Descending
                        ? GridColumnSortMode.Descending
                        : GridColumnSortMode.Ascending)
                .Otherwise(GridColumnSortMode.None);
        }
        
        public GridColumnType ColumnType()
        {
            return _querist.TypeForColumn(_index);
        }

        public ColumnTextMode TextMode()
        {
            return _querist.TextModeForColumn(_index);
        }

        public TextAlignment TextAlignment()
        {
            return _querist.AlignmentForColumn(_index);
        }
    }
}
