/*
 * Exposes a grid querist through the table querist interface. Most members forward directly. A few
 * map to differently named querist members: Title reads Prompt, TypeForColumn reads ColumnType and
 * ControlId reads Identifier. Colour lookups always pass the Table view mode, and RowSelectionMode
 * combines two querist flags into one enum value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public class GridQueristTableAdapter : IGridTableQuerist
    {
        private readonly IGridQuerist _querist;

        public GridQueristTableAdapter(IGridQuerist querist)
        {
            _querist = querist;
        }

        /// <summary>
        /// The table title is the grid's prompt.
        /// </summary>
        public string Title()
        {
            return _querist.Prompt();
        }

        public GridInstanceId InstanceId()
        {
            return _querist.InstanceIdentifier();
        }

        public bool IsRowSelected(GridRowId rowId)
        {
            return _querist.IsRowSelected(rowId);
        }

        public bool IsReadOnly()
        {
            return _querist.IsReadOnly();
        }

        public int NumberOfColumns()
        {
            return _querist.NumberOfColumns();
        }

        /// <summary>
        /// This is the unfiltered row count, kept apart from the row ids returned by RowsIds.
        /// </summary>
        public int NumberOfRowsWithoutFilter()
        {
            return _querist.NumberOfRowsWithoutFilter();
        }

        /// <summary>
        /// The row count is read once, when this method is called. Each id is looked up by its
        /// index only when the sequence is enumerated, in index order from 0.
        /// </summary>
        public IEnumerable<GridRowId> RowsIds()
        {
            return _querist.RowIds();
        }

        public string TitleOfColumn(int index)
        {
            return _querist.TitleOfColumn(index);
        }

        public string ValueOfCell(GridRowId rowId, int columnIndex)
        {
            return _querist.DisplayValueOfCell(rowId, columnIndex);
        }

        public ColumnSizeMode SizeModeForColumn(int column)
        {
            return _querist.SizeModeForColumn(column);
        }

        public ColumnTextMode TextModeForColumn(int column)
        {
            return _querist.TextModeForColumn(column);
        }

        public TextAlignment AlignmentForColumn(int column)
        {
            return _querist.AlignmentForColumn(column);
        }

        public string SearchFilter()
        {
            return _querist.SearchFilter();
        }

        public IMaybe<GridSorting> Sorting()
        {
            return _querist.Sorting();
        }

        public bool ShouldAllowUnsorted()
        {
            return _querist.ShouldAllowUnsorted();
        }

        public bool AllowAdd()
        {
            return _querist.AllowAdd();
        }

        /// <summary>
        /// The querist's ValueTask is returned without being awaited here.
        /// </summary>
        public ValueTask<bool> AllowAddEnabled()
        {
            return _querist.AllowAddEnabled();
        }

        public bool AllowDelete()
        {
            return _querist.AllowDelete();
        }

        public GridRowId NewRowId()
        {
            return _querist.NewRowId();
        }

        /// <summary>
        /// Colours are requested for the Table view mode, while the record adapter asks for
        /// Records, so one querist can colour the two views differently.
        /// </summary>
        public IMaybe<Values.ColorCode> ColorOfRow(GridRowId rowId)
        {
            return _querist.ColorForRow(GridViewMode.Table, rowId);
        }

        public IMaybe<Values.ColorCode> ColorOfCell(GridRowId rowId, int column)
        {
            return _querist.ColorForCell(GridViewMode.Table, rowId, column);
        }

        /// <summary>
        /// Returns the querist's sequence as it is. The scanner handler takes list snapshots of it
        /// before and after a scan to find rows that were added or removed.
        /// </summary>
        public IEnumerable<GridRowId> SelectedRows()
        {
            return _querist.SelectedRows();
        }

        public bool AcceptOnSelect()
        {
            return _querist.AcceptOnSelect();
        }

        public bool IsDeletable(GridRowId rowId)
        {
            return _querist.IsDeletable(rowId);
        }

        public bool SupportsScanning()
        {
            return _querist.SupportsScanning();
        }

        public GridRowHeight RowHeightSize()
        {
            return _querist.RowHeightSize();
        }

        public bool IsEditable(GridRowId rowId)
        {
            return _querist.IsEditable(rowId);
        }

        /// <summary>
        /// Row selection support is checked first, so a grid without row selection yields None even
        /// if it reports multi-row selection. Otherwise Multi takes precedence over Single.
        /// </summary>
        public GridSelectionMode RowSelectionMode()
        {
            if (!_querist.SupportsRowSelection())
            {
                return GridSelectionMode.None;
            }

            if (_querist.SupportsMultiRowSelection())
            {
                return GridSelectionMode.Multi;
            }

            return GridSelectionMode.Single;
        }

        public bool IsColumnEditable(int column)
        {
            return _querist.IsColumnEditable(column);
        }

        public GridColumnType TypeForColumn(int column)
        {
            return _querist.ColumnType(column);
        }

        /// <summary>
        /// This is the same Guid that the scanner handler turns into a string to look up the view
        /// mode.
        /// </summary>
        public Guid ControlId()
        {
            return _querist.Identifier();
        }
    }
}
