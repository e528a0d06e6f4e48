/*
 * Shows a grid table in a RecyclerView whose items are columns: each item is a vertical strip
 * holding one header cell and then one body cell per row. When a selection mode is set, adapter
 * position 0 is an extra selection strip of radio buttons or check boxes, and every other position
 * maps to column position − 1. OnCreateViewHolder inflates cells for the current row count, and
 * OnBindViewHolder trims or extends them, sizes them from the GridTableLayout and the row height
 * map, and binds them through TableCellBinder. Selection clicks start the presenter commands.
 * UpdateMultiSelectionStatus, UpdateSelectedness and ContentCellToggleSelection patch the visible
 * selection strip directly, or rebind position 0 when it is not on screen.
 */
using ElbeRix.Flow.Client.Android.NG.ViewHelpers;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table;

public class GridTableAdapter : RecyclerView.Adapter
{
    /// <summary>
    /// View-type ids returned by GetItemViewType to tell the selection strip apart from content
    /// strips; the shown code only needs them to differ.
    /// </summary>
    private const int SelectionColumnType = 222;
    private const int ContentColumnType = 333;

    /// <summary>
    /// Used for every content column header and also for the selection strip header in
    /// single-select mode.
    /// </summary>
    private static readonly int ResourceIdForHeaderCell =
        Resource.Layout.grid_grid_selection_head;

    private static readonly int ResourceIdForRadioSelectionBodyCell =
        Resource.Layout.grid_grid_selection_body_radio;

    private static readonly int ResourceIdForCheckboxSelectionBodyCell =
        Resource.Layout.grid_grid_selection_body_checkbox;

    private static readonly int ResourceIdForHeadMultiSelectionCell =
        Resource.Layout.grid_grid_selection_head_multiselect;

    private readonly System.Collections.Generic.IReadOnlyList<GridTableColumn> _columns;
    private readonly GridSelectionMode _selectionMode;
    private readonly IRowHeightMap _heightMap;
    private readonly bool _isReadOnly;
    private readonly RecyclerView _recyclerView;
    private readonly Action<int> _columnClickedAction;
    private readonly Shared.Listeners.IThrottleState _throttleState;
    private readonly GridRowHeight _rowHeight;
    private readonly Presenter.Shared.Branding.IItemStyleToColorConverter _styleToColorConverter;
    /// <summary>
    /// Measured once in the constructor and applied to every header cell, including the multiselect
    /// header check box, so all headers share one height.
    /// </summary>
    private readonly int _headerColumnHeight;
    /// <summary>
    /// Sorting, selection status and rows are the only mutable state; UpdateRows and
    /// UpdateMultiSelectionStatus replace them and then trigger rebinding.
    /// </summary>
    private IMaybe<GridSorting> _gridSorting;
    private SelectednessStatus _selectedStatus;
    private IReadOnlyList<GridTableRow> _rows;

    public GridTableAdapter(
        IReadOnlyList<GridTableColumn> columns,
        IReadOnlyList<GridTableRow> rows,
        GridSelectionMode selectionMode,
        Func<GridRowId, Task> openRowAction,
        Presenter.Shared.IStartableCommand<GridRowId> onRowSelectAction,
        Presenter.Shared.IStartableCommand<GridRowId> onRowUnselectAction,
        Presenter.Shared.IStartableCommand onSelectAllRowsAction,
        Presenter.Shared.IStartableCommand onDeselectAllRowsAction,
        GridTableLayout tableLayout,
        IRowHeightMap heightMap,
        bool isReadOnly,
        RecyclerView recyclerView,
        Action<int> columnClickedAction,
        IMaybe<GridSorting> gridSorting,
        SelectednessStatus selectedStatus,
        Shared.Listeners.IThrottleState throttleState,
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
        this._throttleState = throttleState;
        _rowHeight = rowHeight;

        // Needs the RecyclerView to have a Context, because the header is measured by inflating a
        // real cell.
        _headerColumnHeight = TableCellBinder.CalculateHeaderHeight(
            LayoutInflater.FromContext(_recyclerView.Context!),
            _selectionMode);
    }

    /// <summary>
    /// Line limit for body cells in Growing columns; TableCellBinder.BindBodyCell gives every other
    /// body cell a single line.
    /// </summary>
    public const int MaxLinesForBreakingCell = 50;

    public void UpdateRows(
        IReadOnlyList<GridTableRow> rows,
        IMaybe<GridSorting> gridSorting)
    {
        _gridSorting = gridSorting;
        _rows = rows;

        // The strip count depends only on the columns and selection mode, so the same ItemCount is
        // passed as both old and new count and the strips are rebound to the new rows.
        this.NotifyItemRangeReplaced(0, ItemCount, ItemCount);
    }

    public void UpdateMultiSelectionStatus(SelectednessStatus selectedStatus)
    {
        // This method acts only when a multiselect grid is in use.
        if (_selectionMode != GridSelectionMode.MultiSelect)
        {
            return;
        }

        _selectedStatus = selectedStatus;

        // In multiselect, position 0 is always the selection strip; the view holder is null when
        // that strip is not laid out.
        var viewHolder = _recyclerView.FindViewHolderForAdapterPosition(0);

        if (viewHolder != null)
        {
            var headerGroup = (LinearLayout)viewHolder.ItemView!;
            // Child 0 of the selection strip is its header, the tri-state check box.
            var checkbox = (TriStateCheckBox)headerGroup.GetChildAt(0)!;

            checkbox.State = selectedStatus switch
            {
                SelectednessStatus.NoneSelected => TriStateCheckBox.CheckState.Unchecked,
                SelectednessStatus.Indeterminate => TriStateCheckBox.CheckState.Indeterminate,
                _ => TriStateCheckBox.CheckState.Checked
            };
        }
        else
        {
            // We're scrolled off. At least make "clear" work.
            this.NotifyItemChanged(0);
        }
    }

    public void UpdateSelectedness(GridRowId rowId)
    {
        // An id not found in the current rows does nothing.
        _rows.FirstOrNone(r => r.RowId.Equals(rowId))
            .IfSome(r =>
            {
                var index = _rows.FirstIndexWhere(c => c.RowId.Equals(rowId));
                var viewHolder = _recyclerView.FindViewHolderForAdapterPosition(0);

                if (viewHolder != null)
                {
                    var rowGroup = (LinearLayout)viewHolder.ItemView!;
                    // Child 0 is the header, so row index 2 is at child 3; a child past the
                    // strip's current cell count comes back null and is skipped.
                    var checkBox = (CompoundButton?)rowGroup.GetChildAt(1 + index);

                    if (checkBox != null)
                    {
                        checkBox.Checked = r.IsSelected();
                    }
                }
                else
                {
                    // We're scrolled off. At least make "clear" work.
                    this.NotifyItemChanged(0);
                }
            });
    }

    private Func<GridRowId, Task> OpenRowAction { get; }

    private Presenter.Shared.IStartableCommand<GridRowId> OnRowSelectAction { get; }

    private Presenter.Shared.IStartableCommand<GridRowId> OnRowUnselectAction { get; }

    private Presenter.Shared.IStartableCommand OnSelectAllRowsAction { get; }

    private Presenter.Shared.IStartableCommand OnDeselectAllRowsAction { get; }

    private bool HasSelectionColumn => _selectionMode != GridSelectionMode.None;

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        var layout = (LinearLayout)((GridTableViewHolder)holder).ItemView!;
        // With a selection column, position 3 is column 2; without one, position 3 is column 3.
        // For the selection strip this gives −1, which is used only in branches that exclude that
        // strip.
        var column = position - (HasSelectionColumn ? 1 : 0);

        // True for every content strip; the selection strip keeps the width of its inflated cells.
        if (position != 0 && HasSelectionColumn
            || !HasSelectionColumn)
        {
            layout.LayoutParameters!.Width = TableLayout.ColumnWidths[column];
        }

        // One header cell plus one cell per row, e.g. 5 rows need 6 children.
        var totalChildren = _rows.Count + 1;

        // A recycled strip may hold more cells than the current row count; the extra cells are
        // removed. A strip with fewer cells is extended with body cells for the missing rows.
        if (layout.ChildCount > totalChildren)
        {
            layout.RemoveViews(totalChildren, layout.ChildCount - totalChildren);
        }
        else if (layout.ChildCount < totalChildren)
        {
            // Appends body cells of the kind this strip needs, selection controls for the
            // selection strip and text cells otherwise.
            layout.InflateChildren(BodyCellResourceId(position == 0 && HasSelectionColumn),
                                   totalChildren - layout.ChildCount);
        }

        for (var i = 0; i < totalChildren; i++)
        {
            // The selection strip's header is bound only in multiselect; in single select it stays
            // the plain header layout with no listener.
            if (position == 0 && i == 0 && HasSelectionColumn)
            {
                var checkBox = layout.GetChildAt(i)!;

                if (_selectionMode == GridSelectionMode.MultiSelect)
                {
                    BindHeaderSelectionCell((TriStateCheckBox)checkBox);
                }
                continue;
            }
            using var widget = layout.GetChildAt(i)!;

            if (position == 0 && HasSelectionColumn)
            {
                // Child index i − 1 is the row index, because child 0 is the header.
                BindSelectionCell((CompoundButton)widget, i - 1);
            }
            else if (i == 0)
            {
                BindHeaderCell((TextView)widget, column);
            }
            else
            {
                BindBodyCell((TextView)widget, column, i - 1);
            }

            if (position != 0 && HasSelectionColumn
                || !HasSelectionColumn)
            {
                widget.LayoutParameters!.Width = TableLayout.ColumnWidths[column];
            }
        }
    }

    private void BindHeaderSelectionCell(TriStateCheckBox headerSelectionCell)
    {
        // Every status other than NoneSelected and Indeterminate shows as Checked.
        headerSelectionCell.State = _selectedStatus switch
        {
            SelectednessStatus.NoneSelected => TriStateCheckBox.CheckState.Unchecked,
            SelectednessStatus.Indeterminate => TriStateCheckBox.CheckState.Indeterminate,
            _ => TriStateCheckBox.CheckState.Checked
        };

        headerSelectionCell.LayoutParameters!.Height = _headerColumnHeight;

        // Only a change that ends in Checked or Unchecked starts a command; a change that ends in
        // Indeterminate starts nothing.
        headerSelectionCell.SetOnCheckedChangeListener(new ActionCheckedChangedListener(_ =>
        {
            if (headerSelectionCell.State == TriStateCheckBox.CheckState.Checked)
            {
                OnSelectAllRowsAction.Start();
            }
            else if (headerSelectionCell.State == TriStateCheckBox.CheckState.Unchecked)
            {
                OnDeselectAllRowsAction.Start();
            }
        }));
    }

    private void BindSelectionCell(CompoundButton cell, int row)
    {
        TableCellBinder.BindSelectionCell(cell, _rows[row].IsSelected(), () =>
        {
            ToggleSelection(row);
        });

        // Taking the height from the row height map keeps each selection control level with the
        // body cells of the same row.
        cell.LayoutParameters!.Height = _heightMap.GetRowHeight(_rows[row].RowId);
    }

    private void BindHeaderCell(TextView cell, int column)
    {
        // The lambda captures this strip's column index, so a header tap reports that index to
        // _columnClickedAction.
        TableCellBinder.BindHeaderCell(
            cell,
            _columns[column].Title(),
            TableLayout.ColumnTextAlignments[column],
            () => _columnClickedAction(column),
            _gridSorting,
            column);

        cell.LayoutParameters!.Height = _headerColumnHeight;
    }

    private void ToggleSelection(int row)
    {
        // In multiselect, tapping a selected row unselects it. In single select, every tap starts
        // the select command, even on a row that is already selected.
        if (_rows[row].IsSelected() && _selectionMode == GridSelectionMode.MultiSelect)
        {
            OnRowUnselectAction.Start(_rows[row].RowId);
        }
        else
        {
            OnRowSelectAction.Start(_rows[row].RowId);
        }
    }

    private void ContentCellToggleSelection(int row)
    {
        ToggleSelection(row);

        // Brings the selection strip's control in line with the row's IsSelected value as read
        // after the command is started.
        var viewHolder = _recyclerView.FindViewHolderForAdapterPosition(0);

        if (viewHolder != null)
        {
            var rowGroup = (LinearLayout)viewHolder.ItemView!;
            using var checkBox = (CompoundButton)rowGroup.GetChildAt(row + 1)!;
            checkBox.Checked = _rows[row].IsSelected();
        }
        else
        {
            // We're scrolled off. At least make "clear" work.
            this.NotifyItemChanged(0);
        }
    }

    private void BindBodyCell(TextView cell, int columnIndex, int rowIndex)
    {
        var row = _rows[rowIndex];

        // In a read-only grid with a selection column, tapping a content cell toggles that row's
        // selection; otherwise the tap opens the row.
        var cellClickAction = new Action(() =>
        {
            if (_isReadOnly && HasSelectionColumn)
            {
                ContentCellToggleSelection(rowIndex);
            }
            else
            {
                OpenRowAction.Invoke(_rows[rowIndex].RowId);
            }
        });

        TableCellBinder.BindBodyCell(
            cell,
            row.Value(columnIndex),
            TableLayout.ColumnTextModes[columnIndex] == ColumnTextMode.Growing,
            _heightMap.GetRowHeight(row.RowId),
            TableLayout!.ColumnTextAlignments[columnIndex],
            row.Color(),
            row.ColorOfCell(columnIndex),
            cellClickAction,
            _throttleState);
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // The selection column must be a RadioGroup instance so radio buttons
        // inside have proper inter-checked state management.
        LinearLayout layout = !HasSelectionColumn
                                  ? new LinearLayout(parent.Context)
                                  : new RadioGroup(parent.Context);

        layout.Orientation = Orientation.Vertical;
        layout.LayoutParameters = new LinearLayout.LayoutParams(
            ViewGroup.LayoutParams.WrapContent,
            ViewGroup.LayoutParams.WrapContent);

        // The cell count is set to the row count when the view is created; UpdateRows relies on
        // rebinding, which trims or adds cells as needed.
        if (viewType == SelectionColumnType)
        {
            // Multiselect uses the tri-state check box header; single select uses the plain header
            // layout.
            layout.InflateChildren(_selectionMode == GridSelectionMode.MultiSelect
                                       ? ResourceIdForHeadMultiSelectionCell
                                       : ResourceIdForHeaderCell,
                                   1);
            // Cells are created for the rows known now; OnBindViewHolder later trims or extends
            // them when the row count changes.
            layout.InflateChildren(BodyCellResourceId(selectionColumn: true), _rows.Count);
        }
        else
        {
            layout.InflateChildren(ResourceIdForHeaderCell, 1);
            layout.InflateChildren(BodyCellResourceId(selectionColumn: false), _rows.Count);
        }

        return new GridTableViewHolder(layout);
    }

    /// <summary>
    /// The selection column's body cells are radio buttons, or check boxes in multiselect; other
    /// body cells use the layout chosen for the configured row height.
    /// </summary>
    private int BodyCellResourceId(bool selectionColumn) =>
        !selectionColumn
            ? GridRowSizeResourceResolver.GetResource(_rowHeight)
            : _selectionMode == GridSelectionMode.MultiSelect
                ? ResourceIdForCheckboxSelectionBodyCell
                : ResourceIdForRadioSelectionBodyCell;

    public override int GetItemViewType(int position)
    {
        // Only position 0 can be the selection strip, and only when a selection mode is set.
        return position == 0 && _selectionMode != GridSelectionMode.None
                   ? SelectionColumnType
                   : ContentColumnType;
    }

    /// <summary>
    /// For example, 4 columns with a selection mode give 5 strips, and without one they give 4.
    /// </summary>
    public override int ItemCount
        => _columns.Count + (_selectionMode != GridSelectionMode.None ? 1 : 0);

    private GridTableLayout TableLayout { get; }

    private class GridTableViewHolder(global::Android.Views.View itemView)
        : RecyclerView.ViewHolder(itemView);
}
