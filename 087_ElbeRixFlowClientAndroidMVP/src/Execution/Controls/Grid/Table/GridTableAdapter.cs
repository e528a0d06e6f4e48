/*
 * Renders a grid table in a RecyclerView where each adapter item is a whole column: a vertical
 * panel holding a header cell followed by one cell per row. When the selection mode is not
 * NotVisible, position 0 is an extra column of radio buttons or checkboxes, and every later
 * position maps to the content column one lower. UpdateRows swaps in new rows and sorting and
 * rebinds every column, since each column holds a cell for every row. Selection changes pushed
 * from outside update the selection column's views directly when it is attached, otherwise they
 * mark position 0 changed so it rebinds. User taps are forwarded to the injected commands and
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Android.MVP.ViewHelpers;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Table
{
    public class GridTableAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type codes returned by GetItemViewType so the selection column and content columns
        /// get differently built panels; the values only need to differ.
        /// </summary>
        private const int SelectionColumnType = 222;
        private const int ContentColumnType = 333;
        private static readonly int ResourceIdForHeaderCell = Resource.Layout.Item_Control_Grid_Table_ColumnHeader;
        private static readonly int ResourceIdForRadioSelectionBodyCell = Resource.Layout.Item_Control_Grid_Table_Column_RadioSelector;
        private static readonly int ResourceIdForCheckboxSelectionBodyCell = Resource.Layout.Item_Control_Grid_Table_Column_CheckboxSelector;
        /// <summary>
        /// Header layout whose root is cast to TriStateCheckBox, used only as the top cell of the
        /// selection column in Multi mode.
        /// </summary>
        private static readonly int ResourceIdForHeadMultiSelectionCell = Resource.Layout.Item_Control_Grid_Table_ColumnHeader_Selection;

        private Func<GridRowId, Task> OpenRowAction { get; }
        private IStartableCommand<GridRowId> OnRowSelectAction { get; }
        private IStartableCommand<GridRowId> OnRowUnselectAction { get; }
        private IStartableCommand OnSelectAllRowsAction { get; }
        private IStartableCommand OnDeselectAllRowsAction { get; }
        private GridTableLayout TableLayout { get; }

        /// <summary>
        /// Fixed for the adapter's lifetime; ItemCount is derived from it, so the number of adapter
        /// items never changes.
        /// </summary>
        private readonly IReadOnlyList<GridTableColumn> _columns;
        /// <summary>
        /// Replaced by UpdateRows; an index into this list is a row index, and the matching child
        /// inside a column panel is that index plus one because child 0 is the header.
        /// </summary>
        private IReadOnlyList<GridTableRow> _rows;
        private readonly GridSelectionMode _selectionMode;
        /// <summary>
        /// Supplies a height per row so cells of the same row line up across columns, which are
        /// laid out independently.
        /// </summary>
        private readonly IRowHeightMap _heightMap;
        private readonly bool _isReadOnly;
        private readonly RecyclerView _recyclerView;
        private readonly Action<int> _columnClickedAction;
        private IMaybe<GridSorting> _gridSorting;
        private SelectednessStatus _selectedStatus;
        private readonly IThrottleState _throttleState;
        private readonly GridRowHeight _rowHeight;
        private readonly IItemStyleToColorConverter _styleToColorConverter;
        private readonly int _headerColumnHeight;
        public const int MaxLinesForBreakingCell = 50;

        public GridTableAdapter(
            IReadOnlyList<GridTableColumn> columns,
            IReadOnlyList<GridTableRow> rows,
            GridSelectionMode selectionMode,
            Func<GridRowId, Task> openRowAction,
            IStartableCommand<GridRowId> onRowSelectAction,
            IStartableCommand<GridRowId> onRowUnselectAction,
            IStartableCommand onSelectAllRowsAction,
            IStartableCommand onDeselectAllRowsAction,
            GridTableLayout tableLayout,
            IRowHeightMap heightMap,
            bool isReadOnly,
            RecyclerView recyclerView,
            Action<int> columnClickedAction,
            IMaybe<GridSorting> gridSorting,
            SelectednessStatus selectedStatus,
            IThrottleState throttleState,
            GridRowHeight rowHeight)
        {
            OpenRowAction = openRowAction;
            OnRowSelectAction = onRowSelectAction;
            OnRowUnselectAction = onRowUnselectAction;
            OnSelectAllRowsAction = onSelectAllRowsAction;
            OnDeselectAllRowsAction = onDeselectAllRowsAction;
            TableLayout = tableLayout;
            _heightMap = heightMap;
            _isReadOnly = isReadOnly;
            _recyclerView = recyclerView;
            _columnClickedAction = columnClickedAction;
            _columns = columns;
            _rows = rows;
            _selectionMode = selectionMode;
            _gridSorting = gridSorting;
            _selectedStatus = selectedStatus;
            _throttleState = throttleState;
            _rowHeight = rowHeight;
            // Computed once here so every header cell, including the selection header, gets the
            // same height.
            _headerColumnHeight = TableCellBinder.CalculateHeaderHeight(LayoutInflater.FromContext(_recyclerView.Context), _selectionMode);
        }

        public void UpdateRows(IReadOnlyList<GridTableRow> rows, IMaybe<GridSorting> gridSorting)
        {
            _gridSorting = gridSorting;
            // Both old and new counts are ItemCount because the column count is fixed; every
            // column is rebound because each contains cells for all rows.
            _rows = rows;
            // We could also use `NotifyDataSetChanged` which would probably be no problem since everything is updated at the same time (Header, Selection, and Content)
            this.NotifyItemRangeReplaced(0, ItemCount, ItemCount);
        }

        public void UpdateMultiSelectionStatus(SelectednessStatus selectedStatus)
        {
            // Only Multi mode has a tri-state header cell, so other modes ignore the status.
            if (_selectionMode != GridSelectionMode.Multi) return;

            _selectedStatus = selectedStatus;
            // ReSharper disable once InvertIf
            if (_recyclerView.FindViewHolderForAdapterPosition(0) is {} holder)
            {
                // The holder at position 0 is the selection column and its child 0 is the header
                // checkbox; None maps to Unchecked, Some to Indeterminate, any other status to
                // Checked.
                var itemView = (LinearLayout)holder.ItemView;
                var headerSelectionCell = (TriStateCheckBox)itemView.GetChildAt(0)!;
                headerSelectionCell.State = selectedStatus switch
                {
                    SelectednessStatus.None => TriStateCheckBox.CheckState.Unchecked,
                    SelectednessStatus.Some => TriStateCheckBox.CheckState.Indeterminate,
                    _ => TriStateCheckBox.CheckState.Checked,
                };
                return;
            }

            // The selection column is not attached, so it is marked changed and the stored
            // _selectedStatus is applied by BindHeaderSelectionCell on its next bind.
            NotifyItemChanged(0);
        }

        public void UpdateSelectedness(GridRowId rowId)
        {
            // Does nothing if the row id is not among the current rows.
            var found = _rows.FirstOrNone(r => r.RowId.Equals(rowId));
            found.IfSome(r =>
                {
                    // The selector for row index 2 is child 3, since child 0 of the selection
                    // column is the header.
                    var rowIdx = _rows.FirstIndexWhere(r => r.RowId.Equals(rowId));
                    if (_recyclerView.FindViewHolderForAdapterPosition(0) is {} holder &&
                        holder.ItemView is LinearLayout itemView &&
                        itemView.GetChildAt(1 + rowIdx) is CompoundButton radioButton)
                    {
                        radioButton.Checked = r.IsSelected();
                        return;
                    }

                    // Reached when the selection column is not attached or the child is not a
                    // CompoundButton; a rebind of position 0 then reads the selection state from
                    // the rows.
                    NotifyItemChanged(0);
                });
        }

        private bool HasSelectionColumn => _selectionMode != GridSelectionMode.NotVisible;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (GridTableViewHolder)holder;
            var linearLayout = (LinearLayout)viewHolder.ItemView;

            // When the selection column is visible, you have to reduce column number by 1 since headers won't count. However, you still
            // need the desired ActualColumn as offset for the row cells
            var actualColumn = position - (HasSelectionColumn ? 1 : 0);

            // The selection column does not need width since its width is constant across the table
            // This is for the header column and every body column
            if (!(position == 0 && HasSelectionColumn) || !HasSelectionColumn)
                linearLayout.LayoutParameters.Width = TableLayout.ColumnWidths[actualColumn];

            // A recycled panel may have been built for a different row count, so children are
            // trimmed from the end or inflated to reach exactly one header plus one cell per row;
            // for example 5 rows need 6 children.
            var childNum = _rows.Count + 1; // Plus header
            if (linearLayout.ChildCount > childNum)
                linearLayout.RemoveViews(childNum, linearLayout.ChildCount - childNum);
            else if (linearLayout.ChildCount < childNum)
                linearLayout.InflateChildren(position == 0 && HasSelectionColumn
                    ? (_selectionMode == GridSelectionMode.Multi ? ResourceIdForCheckboxSelectionBodyCell : ResourceIdForRadioSelectionBodyCell)
                    : GridRowSizeResourceResolver.GetResource(_rowHeight), childNum - linearLayout.ChildCount);

            for (var rowIdx = 0; rowIdx < childNum; rowIdx++)
            {
                // In Single mode the selection column's header is a plain header layout and is
                // left unbound.
                if (position == 0 && rowIdx == 0 && HasSelectionColumn)
                {
                    var headerSelectionCell = linearLayout.GetChildAt(rowIdx);
                    if (_selectionMode == GridSelectionMode.Multi)
                        BindHeaderSelectionCell((TriStateCheckBox)headerSelectionCell!);
                }
                else
                {
                    // Disposing releases only the managed wrapper for the child; the view itself
                    // stays in the panel.
                    using (var cell = linearLayout.GetChildAt(rowIdx)!)
                    {
                        if (position == 0 && HasSelectionColumn)
                            BindSelectionCell((CompoundButton)cell, rowIdx - 1);
                        else if (rowIdx == 0)
                            BindHeaderCell((TextView)cell, actualColumn);
                        else
                            BindBodyCell((TextView)cell, actualColumn, rowIdx - 1);

                        if (!(position == 0 && HasSelectionColumn) || !HasSelectionColumn)
                            cell.LayoutParameters.Width = TableLayout.ColumnWidths[actualColumn];
                    }
                }
            }
        }

        /// <summary>
        /// Called on every bind, so the listener is replaced each time and never stacks.
        /// </summary>
        private void BindHeaderSelectionCell(TriStateCheckBox headerSelectionCell)
        {
            headerSelectionCell.State = _selectedStatus switch
            {
                SelectednessStatus.None => TriStateCheckBox.CheckState.Unchecked,
                SelectednessStatus.Some => TriStateCheckBox.CheckState.Indeterminate,
                _ => TriStateCheckBox.CheckState.Checked,
            };

            headerSelectionCell.LayoutParameters.Height = _headerColumnHeight;

            headerSelectionCell.SetOnCheckedChangeListener(new ActionCheckedChangedListener(_ =>
            {
                // State is read after the change; Checked starts select-all, Unchecked starts
                // deselect-all, and Indeterminate starts neither.
                if (headerSelectionCell.State == TriStateCheckBox.CheckState.Checked)
                    OnSelectAllRowsAction.Start();
                else if (headerSelectionCell.State == TriStateCheckBox.CheckState.Unchecked)
                    OnDeselectAllRowsAction.Start();
            }));
        }

        /// <summary>
        /// row is the data row index, one less than the child index; the height comes from the same
        /// map as the body cells so the selector lines up with its row.
        /// </summary>
        private void BindSelectionCell(CompoundButton cell, int row)
        {
            TableCellBinder.BindSelectionCell(cell, _rows[row].IsSelected(), () => ToggleSelection(row));
            cell.LayoutParameters.Height = _heightMap.GetRowHeight(_rows[row].RowId);
        }

        private void BindHeaderCell(TextView cell, int column)
        {
            // The column index is passed both as the sort target and to the click callback, so it
            // must be the content column index, not the adapter position.
            TableCellBinder.BindHeaderCell(
                cell: cell,
                text: _columns[column].Title(),
                alignment: TableLayout.ColumnTextAlignments[column],
                onSortActionTriggered: () => _columnClickedAction.Invoke(column),
                gridSorting: _gridSorting,
                gridAdapterIdx: column);
            cell.LayoutParameters.Height = _headerColumnHeight;
        }

        /// <summary>
        /// Only a selected row in Multi mode is unselected; in Single mode tapping an already
        /// selected row starts the select command again rather than clearing it.
        /// </summary>
        private void ToggleSelection(int row)
        {
            if (_rows[row].IsSelected() &&
                _selectionMode == GridSelectionMode.Multi)
                OnRowUnselectAction.Start(_rows[row].RowId);
            else
                OnRowSelectAction.Start(_rows[row].RowId);
        }

        /// <summary>
        /// Used when a body cell tap toggles selection; after starting the command it syncs the
        /// selector with the row's current IsSelected value, or rebinds position 0 when the
        /// selection column is off screen.
        /// </summary>
        private void ContentCellToggleSelection(int row)
        {
            ToggleSelection(row);
            if (_recyclerView.FindViewHolderForAdapterPosition(0) is { } holder)
            {
                var itemView = (LinearLayout)holder.ItemView;
                using (var radioButton = (CompoundButton)itemView.GetChildAt(row + 1)!)
                {
                    radioButton.Checked = _rows[row].IsSelected();
                }
            }
            else
                NotifyItemChanged(0);
        }

        private void BindBodyCell(TextView cell, int columnIndex, int rowIndex)
        {
            var row = _rows[rowIndex];
            TableCellBinder.BindBodyCell(
                cell: cell,
                text: row.Value(columnIndex),
                isMultiline: TableLayout.ColumnTextModes[columnIndex] == ColumnTextMode.Multiline,
                height: _heightMap.GetRowHeight(row.RowId),
                alignment: TableLayout.ColumnTextAlignments[columnIndex],
                rowColor: row.Color(),
                cellColor: row.ColorOfCell(columnIndex),
                onOpenRowActionTriggered: () =>
                {
                    // In a read-only grid with a selection column, tapping a body cell toggles
                    // selection instead of opening the row.
                    if (_isReadOnly && HasSelectionColumn)
                        ContentCellToggleSelection(rowIndex);
                    else
                        OpenRowAction.Invoke(_rows[rowIndex].RowId);
                },
                throttleState: _throttleState);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The panel type depends only on whether a selection column exists, so content columns
            // are RadioGroups too when it does; both are LinearLayouts, which OnBindViewHolder
            // relies on when casting.
            var tablePanel = !HasSelectionColumn ? new LinearLayout(parent.Context) : new RadioGroup(parent.Context);

            tablePanel.Orientation = Orientation.Vertical;
            tablePanel.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // The selection column gets a header plus one selector per row, checkboxes in Multi
            // and radio buttons in Single; content columns get a header plus body cells sized by
            // _rowHeight. Counts use the rows at creation time and are corrected in
            // OnBindViewHolder.
            if (viewType == SelectionColumnType)
            {
                tablePanel.InflateChildren(_selectionMode == GridSelectionMode.Multi ? ResourceIdForHeadMultiSelectionCell : ResourceIdForHeaderCell, 1);
                if (_selectionMode == GridSelectionMode.Single)
                    tablePanel.InflateChildren(ResourceIdForRadioSelectionBodyCell, _rows.Count);

                else if (_selectionMode == GridSelectionMode.Multi)
                    tablePanel.InflateChildren(ResourceIdForCheckboxSelectionBodyCell, _rows.Count);
            }
            else
            {
                tablePanel.InflateChildren(ResourceIdForHeaderCell, 1);
                tablePanel.InflateChildren(GridRowSizeResourceResolver.GetResource(_rowHeight), _rows.Count);
            }

            return new GridTableViewHolder(tablePanel);
        }


        public override int GetItemViewType(int position)
        {
            // Only position 0, and only when selection is visible, is the selection column.
            if (position == 0 && _selectionMode != GridSelectionMode.NotVisible)
                return SelectionColumnType;

            return ContentColumnType;
        }

        /// <summary>
        /// For example, 4 columns with a visible selection column give 5 items.
        /// </summary>
        public override int ItemCount => _columns.Count + (_selectionMode == GridSelectionMode.NotVisible ? 0 : 1);

        /// <summary>
        /// Carries no cached views; binding works on ItemView and its children directly.
        /// </summary>
        private class GridTableViewHolder : RecyclerView.ViewHolder
        {
            public GridTableViewHolder(View itemView) : base(itemView)
            {
            }
        }
    }
}
