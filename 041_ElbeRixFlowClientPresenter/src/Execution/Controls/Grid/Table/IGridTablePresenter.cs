/*
 * Declares the commands a grid table view invokes on its presenter. Row-level commands carry a
 * GridRowId, sorting carries an int, filtering a string and deletion an IDialogViewer; camera
 * scanning and scanned values have their own commands, and detail presenters are created per row.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    /// <summary>
    /// A presenter for an editable table of values, as well as other
    /// operational aspects of the grid.
    /// </summary>
    public interface IGridTablePresenter : IControlPresenter<IGridTableView>
    {
        IStartableCommand<GridRowId> OnSelectRow { get; }
        IStartableCommand<GridRowId> OnDeselectRow { get; }
        /// <summary>
        /// Opening and editing a row are IUICommands, unlike selection and deselection, which are
        /// startable commands.
        /// </summary>
        IUICommand<GridRowId> OnOpenRow { get; }
        IUICommand OnStarted { get; }
        IStartableCommand OnAddRow { get; }
        IStartableCommand OnShowAll { get; }
        IStartableCommand<int> OnChangeSorting { get; }
        IStartableCommand<string> OnChangeFilter { get; }
        IStartableCommand<IDialogViewer> OnDeleteSelectedRows { get; }
        IStartableCommand OnSelectAllRows { get; }
        IStartableCommand OnDeselectAllRows { get; }
        IUICommand OnRequestCameraScanner { get; }
        /// <summary>
        /// Takes the scanned string together with an Action, so the view hands a callback along
        /// with the value.
        /// </summary>
        IStartableCommand<string, System.Action> OnScannedValue { get; }
        IUICommand<GridRowId> OnEditRow { get; }
        IStartableCommand OnRefreshRows { get; }

        /// <summary>
        /// Creates a detail presenter for one row asynchronously; IGridTableView.EditRow accepts
        /// the same IGridDetailPresenter type.
        /// </summary>
        Task<IGridDetailPresenter> CreateDetailPresenter(GridRowId rowId);
    }
}
