/*
 * Shows the header of a grid (title, view mode, search filter, busy state and an optional camera
 * scan button) and turns user actions into changes through the mutator. The querist is the source
 * of current state: each command compares the requested value against it and does nothing when
 * they match. Busy state comes from the shared grid load mask, which the constructor subscribes to
 * and which also covers filter changes. Scanned values, whether from a hardware scanner or the
 * camera, all go to the injected scan handler.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header
{
    public class GridHeaderPresenter : ControlPresenter<IGridHeaderView>, IGridHeaderPresenter
    {
        private readonly IGridHeaderQuerist _querist;
        private readonly IGridHeaderMutator _mutator;
        private readonly IObservableLoadMask _gridLoadMask;
        private readonly ICameraScannerService _cameraScannerService;
        private readonly System.Action<IControlPresenter, string, System.Action> _handleScanned;

        public GridHeaderPresenter(IGridHeaderQuerist querist, IGridHeaderMutator mutator, IObservableLoadMask gridLoadMask, ICameraScannerService cameraScannerService, System.Action<IControlPresenter, string, System.Action> handleScanned)
        {
            _querist = querist;
            _mutator = mutator;
            _gridLoadMask = gridLoadMask;
            _cameraScannerService = cameraScannerService;
            _handleScanned = handleScanned;
            // The filter command runs inside the grid's load mask, so the grid shows busy while a
            // filter change is applied.
            OnChangeViewMode = new ActionStartableCommand<GridViewMode>(ChangeViewMode);
            OnChangeFilter = new UICommand<string>(ChangeFilter).InLoadMask(gridLoadMask);
            OnRequestCameraScanner = new UICommand(RequestCameraScanner);

            // Every later change of the load mask is pushed to the view; the view gets the state
            // at initialization time through Initialize.
            gridLoadMask.Subscribe(UpdateViewBusyness);
        }

        public IStartableCommand<GridViewMode> OnChangeViewMode { get; }
        public IStartableCommand<string> OnChangeFilter { get; }
        public IUICommand OnRequestCameraScanner { get; }

        public override void Initialize(IGridHeaderView view)
        {
            // The camera scanner button is offered only when the grid supports scanning and a
            // camera scanner is available on the device.
            view.Initialize(_querist.Title(), _querist.ViewMode(), _querist.SearchFilter(), _gridLoadMask.IsShowing,
                _querist.SupportsScanning() && _cameraScannerService.IsCameraScannerAvailable());
        }

        public override bool WantsScanningFocus => _querist.SupportsScanning();

        protected override void ReceiveScannedValue(string value)
        {
            // The scan handler gets an empty continuation, so nothing follows in this presenter
            // after the value is handled.
            _handleScanned(this, value, () => { });
        }

        private void ChangeViewMode(GridViewMode mode)
        {
            // Selecting the mode that is already active changes nothing and posts no view update.
            if (mode == _querist.ViewMode())
                return;

            _mutator.SetViewMode(mode);

            View.Post(v => v.UpdateViewMode(mode));
        }

        private void UpdateViewBusyness(bool isBusy) => View.Post(v => v.UpdateBusyness(isBusy));

        private async Task ChangeFilter(string text)
        {
            // An unchanged filter text is ignored, so no mutation and no reload happen.
            if (text == _querist.SearchFilter())
                return;

            await _mutator.ChangeFilter(text);
        }

        private async Task RequestCameraScanner()
        {
            // A cancelled or failed scan yields no value, and then nothing is passed on; a value
            // goes through the same path as a hardware scan.
            var maybeQRCode = await _cameraScannerService.TryScan(CameraScanOverlay.Regular);
            maybeQRCode.IfSome(ReceiveScannedValue);
        }
    }
}
