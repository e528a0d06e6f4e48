/*
 * Represents one grid row by its id. It answers each per-row question (cell text, selection,
 * colours, deletability, editability) by asking the shared table querist on every call, so nothing
 * is cached and later querist changes show through.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public class GridTableRow
    {
        private readonly IGridTableQuerist _querist;

        public GridTableRow(GridRowId rowId, IGridTableQuerist querist)
        {
            _querist = querist;

            RowId = rowId;
        }

        public GridRowId RowId { get; }

        public string Value(int column)
        {
            return _querist.ValueOfCell(RowId, column);
        }

        public ColumnTextMode TextModeForColumn(int column)
        {
            return _querist.TextModeForColumn(column);
        }

        public bool IsSelected() => _querist.IsRowSelected(RowId);

        public IMaybe<ColorCode> Color() => _querist.ColorOfRow(RowId);

        public IMaybe<ColorCode> ColorOfCell(int column) => _querist.ColorOfCell(RowId, column);

        public bool IsDeletable() => _querist.IsDeletable(RowId);

        public int NumberOfColumns() => _querist.NumberOfColumns();

        /// <summary>
        /// Enumerates columns 0 to NumberOfColumns-1 lazily. For example, three columns yield cells
        /// 0, 1 and 2 at enumeration time.
        /// </summary>
        public IEnumerable<string> AllValues() => Enumerable.Range(0, _querist.NumberOfColumns()).Select(col => _querist.ValueOfCell(RowId, col)); 

        public bool IsEditable() => _querist.IsEditable(RowId);
    }
}
