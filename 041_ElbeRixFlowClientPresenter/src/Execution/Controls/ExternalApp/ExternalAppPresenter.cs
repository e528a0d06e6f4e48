/*
 * Launches an external app from a flow control and feeds its result back into the flow. Each
 * launch is gated by CanRun, may first save the querist's JSON, and can happen automatically on
 * the first Initialize. A result carrying this control's id refills the callback values on
 * success, records the success status and refreshes the view's texts and run state.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared;
using static ElbeRix.Framework.Util.EnumerableExtensions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public class ExternalAppPresenter : ControlPresenter<IExternalAppView>, IExternalAppPresenter
    {
        private readonly IExternalAppQuerist _querist;
        private readonly IExternalAppMutator _mutator;

        private readonly IExternalHandlingService _externalHandlingService;

        /// <summary>
        /// Makes auto-run fire at most once per presenter, even if Initialize runs again.
        /// </summary>
        private bool _autoRan = false;

        public ExternalAppPresenter(
            IExternalAppQuerist querist,
            IExternalAppMutator mutator,
            IExternalHandlingService externalHandlingService)
        {
            _querist = querist;
            _mutator = mutator;

            _externalHandlingService = externalHandlingService;

            OnLaunchExternalApp = new ActionStartableCommand(LaunchExternalApp);
        }
        
        public IStartableCommand OnLaunchExternalApp { get; }

        public override void Initialize(IExternalAppView view)
        {
            view.Initialize(
                _querist.Prompt(),
                _querist.LargeText(),
                _querist.SmallText(),
                _querist.Icon(),
                CanRun());


            if (!CanRun() || !_querist.AutoRun() || _autoRan) return;

            _autoRan = true;

            LaunchExternalApp();
        }

        private void LaunchExternalApp()
        {
            // Rechecked here because both the command and auto-run reach this method.
            if (!CanRun()) return;

            if (_querist.HasAnyExternalInputNames()) //save json file to storage
            {
                // The writer is disposed as soon as SaveJson returns, before the app is launched.
                using (var writer = _querist.JsonTextWriter())
                    _externalHandlingService.SaveJson(writer);
            }
            
            _externalHandlingService.LaunchExternalApp(_querist.Id(), _querist.ExecutionIdentity(), _querist.Uri);
        }

        /// <summary>
        /// Example: an app that has run before with multiple runs not allowed gives false, and one
        /// that has never run gives true whatever the setting.
        /// </summary>
        private bool CanRun() => !_querist.HasRunBefore() || _querist.AllowMultipleRuns();

        public override bool WantsExternalResult => true;

        protected override void ExternalAppResult(ExternalAppResultModel resultModel)
        {
            if (resultModel.ControlId != _querist.Id()) return;

            if (resultModel.Success)
            {
                _mutator.ClearCallbackValues();

                _querist.ExternalCallbackKeys().ForEach(callbackKey =>
                {
                    // Callback keys use a double underscore where result parameters use a dot, so
                    // key order__total reads parameter order.total; a missing parameter stores an
                    // empty string under the original key.
                    var key = callbackKey.Replace("__", ".");
                    _mutator.AddValue(
                        callbackKey, resultModel.Parameters.TryGetValue(key, out var value) ? value : string.Empty);
                });
            }

            // Status is recorded for failures too, but on failure the callback values are left
            // untouched.
            _mutator.SetSuccessStatus(resultModel.Success);

            View.Post(v => v.UpdateControl(_querist.LargeText(), _querist.SmallText(), CanRun()));
        }
    }
}
