using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    /// <summary>
    /// The view for grids.
    /// </summary>
    public interface IGridTableView
    {
        /// <summary>
        /// Initialize the grid. No following methods are called until the
        /// grid is initialized.
        /// </summary>
        /// <param name="columns">The column descriptions.</param>
        /// <param name="rows">The rows.</param>
        /// <param name="layoutFactory">Creates the grid's layout pieces.</param>
        /// <param name="gridSelectionMode">The grid's selection mode.</param>
        /// <param name="sorting">The initial sorting for the grid, as a single column.</param>
        /// <param name="isReadOnly">If set, the grid does not allow changes.</param>
        /// <param name="allowAdd">If set, the grid will allow adding new rows when in a user interface that supports it.</param>
        /// <param name="allowDelete">If set, the grid will allow deleting rows when in a user interface that supports it.</param>
        /// <param name="addText">The prompt for adding rows (if supported by the user interface).</param>
        /// <param name="deleteText">The prompt for deleting rows (if supported by the user interface).</param>
        /// <param name="searchText">The search prompt (empty if search is not allowed).</param>
        /// <param name="searchFilter">The initial search filter value.</param>
        /// <param name="isBusy">If set, the grid is loading data.</param>
        /// <param name="deleteEnabled">Whether or not the delete action is currently enabled.</param>
        void Initialize(
            IReadOnlyList<GridTableColumn> columns, 
            IReadOnlyList<GridTableRow> rows,
            IMaybe<GridSorting> sorting,
            IGridLayoutFactory layoutFactory,
            GridSelectionMode gridSelectionMode,
            bool isReadOnly, 
            bool allowAdd, 
            bool allowDelete,
            string addText, 
            string deleteText, 
            string searchText, 
            string rowsPerPageText,
            bool showMore,
            string showMoreText,
            string title,
            string searchFilter,
            bool isBusy,
            bool deleteEnabled,
            SelectednessStatus selectedStatus,
            GridInstanceId gridInstanceId,
            GridRowHeight rowHeight,
            bool supportsCameraScanning,
            System.Guid controlId);

        /// <summary>
        /// Shows or hides the loading state while async changes run.
        /// </summary>
        void UpdateBusyness(bool busy);
        /// <summary>
        /// Refreshes one row's selection look from the current model state.
        /// </summary>
        void UpdateSelectedness(GridRowId rowId);
        void UpdateMultiselectStatus(SelectednessStatus selectedStatus);
        /// <summary>
        /// Replaces all shown rows, for example after sorting, filtering or show-more; sorting is
        /// passed again so headers stay in step.
        /// </summary>
        void UpdateRows(IReadOnlyList<GridTableRow> rows, IMaybe<GridSorting> sorting, bool showMore, string showMoreText);
        void UpdateDeleteEnabledness(bool enabled);
        /// <summary>
        /// Changes only the view; the model is changed through IGridTableMutator.SelectAllRows.
        /// </summary>
        void SelectAll();
        void DeselectAll();
        /// <summary>
        /// Opens the row editor for the detail presenter from CreateDetailPresenter.
        /// </summary>
        void EditRow(IGridDetailPresenter presenter);
        void UpdateAllowAddEnabledness(bool enabled);
        /// <summary>
        /// Tells the view that the grid's value changed, without passing new data.
        /// </summary>
        void ValueChanged();
    }
}
