/*
 * Reads everything a grid renders: prompt and identity, read-only state and sorting, rows
 * addressed by GridRowId with their selection, and columns addressed by int index with titles,
 * types, editability, size, text and alignment modes. Per-cell display values and selectors,
 * filter, add and delete rules, colours, scanning support and row height complete it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public interface IGridQuerist
    {
        string Prompt();
        System.Guid Identifier();
        bool IsReadOnly();
        IMaybe<GridSorting> Sorting();
        bool ShouldAllowUnsorted();
        /// <summary>
        /// Identifier returns a Guid, whereas InstanceIdentifier returns the GridInstanceId type
        /// that IGridCallback takes.
        /// </summary>
        GridInstanceId InstanceIdentifier();

        int NumberOfRows();
        GridRowId RowIdAtIndex(int rowIndex);
        IEnumerable<GridRowId> SelectedRows();
        bool SupportsRowSelection();
        bool SupportsMultiRowSelection();
        bool AcceptOnSelect();
        bool IsRowSelected(GridRowId rowId);

        int NumberOfColumns();
        string TitleOfColumn(int index);
        bool IsColumnEditable(int index);
        string DisplayValueOfCell(GridRowId rowId, int columnIndex);
        /// <summary>
        /// The only asynchronous cell lookup: besides row and column it takes a value-update
        /// callback, a subscribable for refreshes and a load mask, and yields an IGridCellSelector
        /// that an IGridCellMapper can dispatch on.
        /// </summary>
        Task<IGridCellSelector> SelectorForCell(GridRowId rowId, int columnIndex, System.Func<Task> valueUpdateAction, ISubscribable refreshValueSubscribable, ILoadMask loadMask);

        IEnumerable<int> DependentColumnIndexes(int columnIndex);

        int NumberOfRowsWithoutFilter();
        ColumnSizeMode SizeModeForColumn(int columnIndex);

        ColumnTextMode TextModeForColumn(int columnIndex);

        bool IsDeletable(GridRowId rowId);

        TextAlignment AlignmentForColumn(int column);

        string SearchFilter();

        bool AllowAdd();
        /// <summary>
        /// AllowAdd is synchronous, while AllowAddEnabled must be awaited as a ValueTask of bool.
        /// </summary>
        ValueTask<bool> AllowAddEnabled();
        GridRowId NewRowId();
        bool AllowDelete();
        /// <summary>
        /// Row and cell colours depend on the GridViewMode passed and come as an IMaybe, whereas
        /// the button theme colour is a plain ColorCode.
        /// </summary>
        IMaybe<ColorCode> ColorForRow(GridViewMode gridViewMode, GridRowId rowId);
        IMaybe<ColorCode> ColorForCell(GridViewMode gridViewMode, GridRowId rowId, int columnIndex);
        ColorCode ThemeColorCodeForButton();
        bool SupportsScanning();
        GridRowHeight RowHeightSize();
        GridColumnType ColumnType(int columnIndex);
        bool IsEditable(GridRowId rowId);
    }
}
