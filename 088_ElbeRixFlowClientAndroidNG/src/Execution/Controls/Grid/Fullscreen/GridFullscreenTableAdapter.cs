/*
 * Adapts grid rows to a RecyclerView in which each item is a horizontal LinearLayout of cells.
 * OnCreateViewHolder builds a row from an optional selection cell, which is a radio button for
 * single selection and a checkbox otherwise, followed by one inflated cell per column, each sized
 * from the table layout's column widths. OnBindViewHolder walks the children in that same order
 * and shifts body cells by one when a selection column exists. Taps start the select or unselect
 * command, or the open-row action. UpdateRows and UpdateSelectness refresh the list after the rows
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Widget;
using Android.Views;

using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;

using EnumerableExtensions = ElbeRix.Framework.Util.EnumerableExtensions;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Fullscreen
{
    public partial class GridFullscreenTableAdapter : RecyclerView.Adapter
    {
        private static readonly int ResourceIdForRadioSelectionBodyCell = Resource.Layout.grid_cell_body_radio_layout;
        private static readonly int ResourceIdForCheckboxSelectionBodyCell = Resource.Layout.grid_cell_body_checkbox_layout;

        private readonly IReadOnlyList<GridTableColumn> _columns;
        /// <summary>
        /// Not readonly because UpdateRows replaces the list. The tap callbacks read _rows when
        /// they fire, not when they are bound.
        /// </summary>
        private IReadOnlyList<GridTableRow> _rows;
        private readonly GridSelectionMode _selectionMode;
        private readonly IRowHeightMap _heightMap;
        private readonly bool _isReadOnly;
        private readonly IThrottleState _throttleState;
        private readonly GridRowHeight _rowHeight;

        public const int MaxLinesForBreakingCell = 50;

        public GridFullscreenTableAdapter(IReadOnlyList<GridTableColumn> columns, IReadOnlyList<GridTableRow> rows,
            GridSelectionMode selectionMode, Action<GridRowId> openRowAction, IStartableCommand<GridRowId> onRowSelectAction,
            IStartableCommand<GridRowId> onRowUnselectAction, GridTableLayout tableLayout, IRowHeightMap heightMap, bool isReadOnly,
            IThrottleState throttleState, GridRowHeight rowHeight)
        {
            OpenRowAction = openRowAction;
            OnRowSelectAction = onRowSelectAction;
            OnRowUnselectAction = onRowUnselectAction;
            TableLayout = tableLayout;
            _heightMap = heightMap;
            _isReadOnly = isReadOnly;
            _throttleState = throttleState;
            _rowHeight = rowHeight;

            _columns = columns;
            _rows = rows;
            _selectionMode = selectionMode;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var row = (LinearLayout)((GridFullscreenViewHolder)holder).ItemView;

            // Child order matches OnCreateViewHolder. With a selection column, child 0 is the
            // selection cell and child i maps to column i-1, so child 3 is column 2. Without one,
            // child i is column i.
            for (var i = 0; i < row.ChildCount; i++)
            {
                using var cell = row.GetChildAt(i);
                if (i == 0 && HasSelectionColumn) BindSelectionCell((ViewGroup)cell, position);
                else BindBodyCell((TextView)cell, i - (HasSelectionColumn ? 1 : 0), position);
            }
        }

        private void BindSelectionCell(ViewGroup group, int position)
        {
            using var choiceButton = (CompoundButton)group.GetChildAt(0);
            TableCellBinder.BindSelectionCell(choiceButton, _rows[position].IsSelected(), () => ToggleSelection(position));
            // The selection cell and its button take the row's height from the same height map
            // that BindBodyCell uses, so the selection column lines up with the body cells.
            choiceButton.LayoutParameters.Height = group.LayoutParameters.Height = _heightMap.GetRowHeight(_rows[position].RowId);
        }

        private void ToggleSelection(int row)
        {
            // In Multi mode, tapping a selected row unselects it. In Single mode, or for an
            // unselected row, the select command runs instead, so tapping an already selected
            // radio row selects it again rather than clearing it.
            if (_rows[row].IsSelected() && _selectionMode == GridSelectionMode.Multi)
                OnRowUnselectAction.Start(_rows[row].RowId);
            else OnRowSelectAction.Start(_rows[row].RowId);
        }

        private void ContentCellToggleSelection(int row)
        {
            ToggleSelection(row);
            // ToggleSelection only starts a command, so the row is rebound here to show the new
            // state at once.
            NotifyItemChanged(row);
        }

        private void BindBodyCell(TextView cell, int columnIndex, int rowIndex)
        {
            var rowValues = _rows[rowIndex];
            TableCellBinder.BindBodyCell(cell, rowValues.Value(columnIndex),
            TableLayout.ColumnTextModes[columnIndex] == ColumnTextMode.Clipped,
            _heightMap.GetRowHeight(rowValues.RowId),
            TableLayout.ColumnTextAlignments[columnIndex],
            rowValues.Color(), rowValues.ColorOfCell(columnIndex),
            () =>
            {
                // In a read-only grid with a selection column, tapping a body cell toggles
                // selection instead of opening the row.
                if (_isReadOnly && HasSelectionColumn) ContentCellToggleSelection(rowIndex);
                else OpenRowAction(_rows[rowIndex].RowId);
            }, _throttleState);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // -2 is WRAP_CONTENT for both width and height.
            var contentRow = new LinearLayout(parent.Context) { Orientation = Orientation.Horizontal, LayoutParameters = new LinearLayout.LayoutParams(-2, -2) };
            if (HasSelectionColumn)
            {
                var selectionCell = new FrameLayout(parent.Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(-2, -2)
                };
                // One selection control is inflated into the frame, and BindSelectionCell later
                // reads it as the frame's child 0.
                ViewGroupExtensions.InflateChildren(selectionCell, _selectionMode == GridSelectionMode.Single ? ResourceIdForRadioSelectionBodyCell : ResourceIdForCheckboxSelectionBodyCell, 1);
                contentRow.AddView(selectionCell);
            }
            // One cell is inflated per column, from a layout resolved from the row height setting.
            ViewGroupExtensions.InflateChildren(contentRow, GridRowSizeResourceResolver.GetResource(_rowHeight), _columns.Count);

            for (var i = HasSelectionColumn ? 1 : 0; i < contentRow.ChildCount; i++)
            {
                using var child = contentRow.GetChildAt(i);
                // Widths are indexed by column position after skipping the selection cell, so
                // ColumnWidths needs an entry for every inflated column cell.
                child.LayoutParameters.Width = TableLayout.ColumnWidths[i - (HasSelectionColumn ? 1 : 0)];
            }

            return new GridFullscreenViewHolder(contentRow);
        }

        public void UpdateRows(IReadOnlyList<GridTableRow> rows)
        {
            // The old count is captured before the swap so that the notification can describe the
            // replaced range with both the old and the new row counts.
            var rowNumber = _rows.Count;
            _rows = rows;
            this.NotifyItemRangeReplaced(0, rowNumber, rows.Count);
        }

        /// <summary>
        /// True for any mode other than None, which is what makes child 0 the selection cell.
        /// </summary>
        private bool HasSelectionColumn => _selectionMode != GridSelectionMode.None;
        public override int ItemCount => _rows.Count;
        private Action<GridRowId> OpenRowAction { get; }
        private IStartableCommand<GridRowId> OnRowSelectAction { get; }
        private IStartableCommand<GridRowId> OnRowUnselectAction { get; }
        private GridTableLayout TableLayout { get; }

        /// <summary>
        /// Rebinds only the first row whose id matches, so its selection control shows the current
        /// state.
        /// </summary>
        public void UpdateSelectness(GridRowId id) => NotifyItemChanged(EnumerableExtensions.FirstIndexWhere(_rows, x => x.RowId == id));
    }
}
