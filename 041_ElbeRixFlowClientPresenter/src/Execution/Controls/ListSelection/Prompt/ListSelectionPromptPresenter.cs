/*
 * Presents the prompt shown above a list selection: its text, whether it is searchable, the
 * current filter and whether a camera scanner is offered. Filter edits go to the mutator, and the
 * filter is echoed back to the view only for searchable prompts with a non-empty value. The prompt
 * does not claim scanning focus. Values it does receive, including those from the camera button,
 * go to the supplied callback together with the presenter.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Prompt
{
    internal class ListSelectionPromptPresenter : ControlPresenter<IListSelectionPromptView>, IListSelectionPromptPresenter
    {
        private readonly IListSelectionPromptQuerist _querist;
        private readonly IListSelectionPromptMutator _mutator;
        private readonly ICameraScannerService _cameraScannerService;
        private readonly Action<IControlPresenter, string> _handleScanned;

        public ListSelectionPromptPresenter(IListSelectionPromptQuerist querist, IListSelectionPromptMutator mutator, ICameraScannerService cameraScannerService, Action<IControlPresenter, string> handleScanned)
        {
            _querist = querist;
            _mutator = mutator;
            _cameraScannerService = cameraScannerService;
            _handleScanned = handleScanned;
            OnChangeFilter = new ActionStartableCommand<string>(ChangeFilter);
            OnRequestCameraScanner = new UICommand(RequestCameraScanner);
        }

        public IStartableCommand<string> OnChangeFilter { get; }

        public IUICommand OnRequestCameraScanner { get; }

        public override bool WantsScanningFocus => false;

        protected override void ReceiveScannedValue(string value)
        {
            _handleScanned(this, value);
        }

        public override void Initialize(IListSelectionPromptView view)
        {
            view.Initialize(_querist.Text(), _querist.Searchable(), _querist.Filter(), _cameraScannerService.IsCameraScannerAvailable());
        }

        private void ChangeFilter(string value)
        {
            _mutator.UpdateFilter(value);
            // An empty value still goes to the mutator but is not posted to the view.
            if (_querist.Searchable() && !string.IsNullOrEmpty(value))
                View.Post(v => v.UpdateFilter(value));
        }

        /// <summary>
        /// Awaits the camera; when it returns no value nothing happens.
        /// </summary>
        private async Task RequestCameraScanner()
        {
            (await _cameraScannerService.TryScan(CameraScanOverlay.Regular)).IfSome(ReceiveScannedValue);
        }
    }
}
