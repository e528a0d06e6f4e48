/*
 * Shows a grid table on its own page and reuses the table presenter for row handling. Selecting a
 * row or receiving a scanned value is passed to the table presenter, and the page closes when the
 * table accepts on select and a selection or scan match has occurred. Camera, deselect and open
 * commands are the table's own commands, exposed unchanged.
 */
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Fullscreen
{
    public class GridFullscreenViewPresenter
        : PagePresenter<IGridFullscreenView>
        , IGridFullscreenViewPresenter
    {
        private readonly IGridTablePresenter _tablePresenter;
        private readonly IGridTableQuerist _tableQuerist;

        public GridFullscreenViewPresenter(GridContainer container)
        {
            _tablePresenter = container.Presenter;
            _tableQuerist = container.Querist;
            OnInitialize = new ActionStartableCommand(Initialize);
            OnSelectRow = new ActionStartableCommand<GridRowId>(SelectRow);
            OnReceiveScannedValue = new ActionStartableCommand<string>(ReceiveScannedValue);
            // These three properties return the table's command instances, so starting them here
            // acts directly on the table.
            OnRequestCameraScanner = _tablePresenter.OnRequestCameraScanner;
            OnDeselectRow = _tablePresenter.OnDeselectRow;
            OnOpenRow = _tablePresenter.OnOpenRow;
        }

        public IStartableCommand OnInitialize { get; }
        public IStartableCommand<GridRowId> OnSelectRow { get; }
        public IStartableCommand<GridRowId> OnDeselectRow { get; }
        public IUICommand<GridRowId> OnOpenRow { get; }
        public IStartableCommand<string> OnReceiveScannedValue { get; }
        public IUICommand OnRequestCameraScanner { get; }

        private void Initialize() => View.Post(view => view.Initialize(_tablePresenter, _tableQuerist.SupportsScanning()));

        /// <summary>
        /// The selection is checked after the table handles the row, so the page closes only if it
        /// has a selected row afterwards.
        /// </summary>
        private void SelectRow(GridRowId gridRowId)
        {
            _tablePresenter.OnSelectRow.Start(gridRowId);
            if (_tableQuerist.SelectedRows().Any() && _tableQuerist.AcceptOnSelect())
                View.Post(view => view.Close());
        }

        /// <summary>
        /// The table calls CloseOnMatch when a scanned value matches; with no match the page stays
        /// open.
        /// </summary>
        private void ReceiveScannedValue(string value) => _tablePresenter.OnScannedValue.Start(value, CloseOnMatch);

        private void CloseOnMatch()
        {
            if (_tableQuerist.AcceptOnSelect())
                View.Post(view => view.Close());
        }
    }
}
