/*
 * Feeds the rows of a fullscreen grid table to a RecyclerView, one horizontal LinearLayout per
 * row. Each row holds an optional selection cell followed by one text cell per column.
 * OnCreateViewHolder builds that skeleton and sets each cell's width from the table layout.
 * OnBindViewHolder walks the children, sending the first to the selection binder when selection is
 * on and the rest to the body-cell binder with the column index shifted down by one. Taps go out
 * through the open-row, select and unselect commands, and the owner pushes new data back with
 * UpdateRows or refreshes one row with UpdateSelectness.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.Droid.Export.Android.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Text;
using ElbeRix.Flow.Client.Android.MVP.Shared.View.Drawables;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;
using AWidget = Android.Widget;
using Orientation = Android.Widget.Orientation;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Fullscreen
{
    public class GridFullscreenTableAdapter : RecyclerView.Adapter
    {
        private static readonly int ResourceIdForRadioSelectionBodyCell = Resource.Layout.Item_Control_Grid_Table_Column_RadioSelector;
        private static readonly int ResourceIdForCheckboxSelectionBodyCell = Resource.Layout.Item_Control_Grid_Table_Column_CheckboxSelector;

        private readonly IReadOnlyList<GridTableColumn> _columns;
        private IReadOnlyList<GridTableRow> _rows;
        private readonly GridSelectionMode _selectionMode;
        private readonly IRowHeightMap _heightMap;
        private readonly bool _isReadOnly;
        private readonly IThrottleState _throttleState;
        private readonly GridRowHeight _rowHeight;
        public const int MaxLinesForBreakingCell = 50;

        public GridFullscreenTableAdapter(
            IReadOnlyList<GridTableColumn> columns,
            IReadOnlyList<GridTableRow> rows,
            GridSelectionMode selectionMode,
            Action<GridRowId> openRowAction,
            IStartableCommand<GridRowId> onRowSelectAction,
            IStartableCommand<GridRowId> onRowUnselectAction,
            GridTableLayout tableLayout,
            IRowHeightMap heightMap,
            bool isReadOnly,
            IThrottleState throttleState,
            GridRowHeight rowHeight)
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

        private class GridFullscreenViewHolder : RecyclerView.ViewHolder
        {
            public GridFullscreenViewHolder(View itemView) : base(itemView)
            { }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The casts hold because OnCreateViewHolder only creates this holder type, wrapping a
            // LinearLayout.
            GridFullscreenViewHolder viewHolder = (GridFullscreenViewHolder)holder;
            AWidget.LinearLayout layout = (AWidget.LinearLayout)viewHolder.ItemView;

            for (int i = 0; i < layout.ChildCount; i++)
            {
                // The using releases the wrapper returned by GetChildAt; the child view stays in
                // the layout.
                using (View view = layout.GetChildAt(i))
                {
                    // With a selection column, child 0 is the selection cell and child 3 binds
                    // column 2; without one, child 3 binds column 3.
                    if (i == 0 && HasSelectionColumn)
                        BindSelectionCell((ViewGroup)view, position);
                    else
                        BindBodyCell((AWidget.TextView)view, i - (HasSelectionColumn ? 1 : 0), position);
                }
            }
        }

        private void BindSelectionCell(ViewGroup group, int position)
        {
            using (AWidget.CompoundButton button = (AWidget.CompoundButton)group.GetChildAt(0))
            {
                TableCellBinder.BindSelectionCell(
                    button,
                    _rows[position].IsSelected(),
                    () => ToggleSelection(position));

                // The button and its container both take the row's height from the height map, so
                // the selection cell lines up with the body cells of the same row.
                button.LayoutParameters.Height = group.LayoutParameters.Height = _heightMap.GetRowHeight(_rows[position].RowId);
            }
        }

        private void ToggleSelection(int row)
        {
            // In multiple mode a selected row is unselected. In single mode the tap always sends
            // select, even for a row that is already selected, so tapping a radio row cannot clear
            // it.
            if(_rows[row].IsSelected() && _selectionMode == GridSelectionMode.multiple)
                OnRowUnselectAction.Start(_rows[row].RowId);
            else
                OnRowSelectAction.Start(_rows[row].RowId);
        }

        /// <summary>
        /// Called from content-cell taps in read-only grids that have a selection column.
        /// </summary>
        private void ContentCellToggleSelection(int row)
        {
            ToggleSelection(row);
            //due to the awkward design, NotifyDataSetChanged() would not work, so explicitly notify that the item changed
            NotifyItemChanged(row);
        }

        private void BindBodyCell(AWidget.TextView cell, int columnIndex, int rowIndex)
        {
            GridTableRow row = _rows[rowIndex];

            // The line-limit flag is true only when this column's text mode is limitTextLines. The
            // row's height comes from the same map the selection cell uses.
            TableCellBinder.BindBodyCell(
                cell,
                row.Value(columnIndex),
                TableLayout.ColumnTextModes[columnIndex] == ColumnTextMode.limitTextLines,
                _heightMap.GetRowHeight(row.RowId),
                TableLayout.ColumnTextAlignments[columnIndex],
                row.Color(),
                row.ColorOfCell(columnIndex),
                () =>
                {
                    // In a read-only grid with a selection column, tapping content toggles the
                    // row's selection instead of opening it. The row is looked up again by index
                    // when the tap happens, so after UpdateRows it is the current row at that
                    // position.
                    if (_isReadOnly && HasSelectionColumn)
                        ContentCellToggleSelection(rowIndex);
                    else
                        OpenRowAction.Invoke(_rows[rowIndex].RowId);
                },
                _throttleState);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            AWidget.LinearLayout layout = new AWidget.LinearLayout(parent.Context)
            {
                Orientation = Orientation.Horizontal,
                LayoutParameters = new AWidget.LinearLayout.LayoutParams(AWidget.LinearLayout.LayoutParams.WrapContent, AWidget.LinearLayout.LayoutParams.WrapContent)
            };

            if (HasSelectionColumn)
            {
                AWidget.FrameLayout selectionLayout = new AWidget.FrameLayout(parent.Context)
                {
                    LayoutParameters = new AWidget.LinearLayout.LayoutParams(AWidget.LinearLayout.LayoutParams.WrapContent, AWidget.LinearLayout.LayoutParams.WrapContent)
                };

                // Single mode inflates one radio button. Any other mode that reaches here
                // (multiple) inflates one checkbox.
                selectionLayout.InflateChildren(
                    _selectionMode == GridSelectionMode.single ? ResourceIdForRadioSelectionBodyCell : ResourceIdForCheckboxSelectionBodyCell,
                    1);

                layout.AddView(selectionLayout);
            }

            // One cell per column, inflated from the layout that matches the configured row
            // height.
            layout.InflateChildren(GridRowSizeResourceResolver.GetResource(_rowHeight), _columns.Count);

            int firstIndex = HasSelectionColumn ? 1 : 0;

            // The column index is offset by the selection cell. For example, with selection, child
            // 1 gets ColumnWidths[0].
            for (int i = firstIndex; i < layout.ChildCount; i++)
            {
                using (View view = layout.GetChildAt(i))
                    view.LayoutParameters.Width = TableLayout.ColumnWidths[i - firstIndex];
            }

            return new GridFullscreenViewHolder(layout);
        }

        public void UpdateRows(IReadOnlyList<GridTableRow> rows)
        {
            // The old count is read before the swap, so the notification replaces exactly the old
            // range. For example, 10 old rows and 7 new ones gives (0, 10, 7).
            int oldRowsCount = _rows.Count;
            _rows = rows;

            this.NotifyItemRangeReplaced(0, oldRowsCount, rows.Count);
        }

        private bool HasSelectionColumn => _selectionMode != GridSelectionMode.none;

        public override int ItemCount => _rows.Count;
        private Action<GridRowId> OpenRowAction { get; }
        private IStartableCommand<GridRowId> OnRowSelectAction { get; }
        private IStartableCommand<GridRowId> OnRowUnselectAction { get; }
        private GridTableLayout TableLayout { get; }

        /// <summary>
        /// Redraws only the first row whose id matches, so a selection change does not rebind the
        /// whole list.
        /// </summary>
        public void UpdateSelectness(GridRowId id) => NotifyItemChanged(_rows.FirstIndexWhere(x => x.RowId == id));
    }
}
