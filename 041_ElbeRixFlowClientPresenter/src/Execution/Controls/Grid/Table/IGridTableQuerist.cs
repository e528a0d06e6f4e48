/*
 * Read-only queries a grid table presenter uses to build its view: title, row ids, selection mode,
 * sorting, search filter, each column's title, size, text mode, alignment, type and editability,
 * each cell's value and colour, and add and delete permissions. Rows are addressed by GridRowId
 * and columns by integer index.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    public interface IGridTableQuerist
    {
        string Title();
        IEnumerable<GridRowId> RowsIds();
        int NumberOfRowsWithoutFilter();
        GridSelectionMode RowSelectionMode();
        IMaybe<GridSorting> Sorting();
        bool ShouldAllowUnsorted();
        bool IsRowSelected(GridRowId rowId);
        bool IsReadOnly();

        int NumberOfColumns();
        string TitleOfColumn(int index);
        /// <summary>
        /// Cells are addressed by row id plus column index, unlike IGridLayoutSource, which uses
        /// two integers.
        /// </summary>
        string ValueOfCell(GridRowId rowId, int columnIndex);
        GridInstanceId InstanceId();
        System.Guid ControlId();
        ColumnSizeMode SizeModeForColumn(int column);
        ColumnTextMode TextModeForColumn(int column);
        TextAlignment AlignmentForColumn(int column);
        GridColumnType TypeForColumn(int column);
        bool IsColumnEditable(int column);
        string SearchFilter();
        /// <summary>
        /// AllowAdd answers synchronously, while AllowAddEnabled returns a ValueTask that has to be
        /// awaited before its flag is known.
        /// </summary>
        bool AllowAdd();
        ValueTask<bool> AllowAddEnabled();
        bool AllowDelete();
        /// <summary>
        /// Returns a GridRowId of the type IGridTableMutator.AddRow takes.
        /// </summary>
        GridRowId NewRowId();
        bool IsDeletable(GridRowId rowId);
        IMaybe<ColorCode> ColorOfRow(GridRowId rowId);
        IMaybe<ColorCode> ColorOfCell(GridRowId rowId, int column);
        /// <summary>
        /// Enumerates every selected row id, whereas IsRowSelected answers for a single row.
        /// </summary>
        IEnumerable<GridRowId> SelectedRows();
        bool AcceptOnSelect();
        bool SupportsScanning();
        GridRowHeight RowHeightSize();
        bool IsEditable(GridRowId rowId);
    }
}
