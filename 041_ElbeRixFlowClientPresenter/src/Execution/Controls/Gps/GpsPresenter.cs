/*
 * Runs a GPS control. Initialize fills the view with the prompt, a status text, the stored value
 * and the busy flag. OnStarted gives the GPS service to the view, but only on its first call.
 * OnRequestGpsUpdate asks the service for a location with the argument 30000, stores the result
 * through the mutator and posts it to the view. The busy state is switched on before the request
 * and off after it.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Gps {
    public class GpsPresenter : ControlPresenter<IGpsView>, IGpsPresenter {
        private readonly IGpsQuerist _querist;
        private readonly IGpsMutator _mutator;
        private readonly IGpsService _gpsService;
        private readonly IGpsStrings _gpsStrings;
        /// <summary>
        /// True while a location request is running. It picks AcquireText over Position in
        /// Initialize and makes GpsUpdate return early.
        /// </summary>
        private bool _updating = false;
        /// <summary>
        /// Set by the first Started call, so later calls do not post view.Started again.
        /// </summary>
        private bool _request = false;

        public GpsPresenter(IGpsQuerist querist, IGpsMutator mutator, IGpsService gpsService, IGpsStrings gpsStrings) {
            _querist = querist;
            _mutator = mutator;
            _gpsService = gpsService;
            _gpsStrings = gpsStrings;
            OnRequestGpsUpdate = new UICommand(GpsUpdate);
            OnStarted = new UICommand(Started);
        }

        public IUICommand OnRequestGpsUpdate { get; }

        public IUICommand OnStarted { get; }

        public override void Initialize(IGpsView view) {
            view.Initialize(_querist.Prompt(), _updating ? _gpsStrings.AcquireText : _gpsStrings.Position, _querist.Value(), _updating);
        }

        private Task Started() {
            if (!_request) {
                View.Post(view => { view.Started(_gpsService); });
            }
            _request = true;
            return Task.CompletedTask;
        }

        private void UpdateBusyness(bool busy) {
            _updating = busy;
            View.Post(v => v.UpdateBusyness(_updating));
        }

        private async Task GpsUpdate() {
            // Repeated update requests during a running fetch are dropped instead of starting a
            // parallel request.
            if (_updating) {
                return;
            }

            UpdateBusyness(true);
            IMaybe<GpsLocation> update = await _gpsService.GetGpsLocation(30000);
            _mutator.SetValue(update);
            // The result picks the text: Position when a location came back, otherwise the
            // querist's failure text.
            View.Post(v => v.UpdateLocation(update, update.IsSome() ? _gpsStrings.Position : _querist.FailureText()));
            UpdateBusyness(false);
        }
    }
}
