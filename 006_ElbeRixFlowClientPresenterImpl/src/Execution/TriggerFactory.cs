/*
 * Builds timer, Bluetooth LE and scanner triggers that share one screen-refresh publisher and one
 * gated execution path. Each trigger receives Execute as its action runner with the returned task
 * discarded, so the trigger's callback returns without waiting for the pre-check or the action.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Scanner;
using System;
using ElbeRix.Flow.Engine.Model.Triggers;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class TriggerFactory : ITriggerFactory
    {
        private readonly IPublisher _refreshScreen;
        private readonly IBleIntention _bleIntention;
        private readonly IScannerSubscriber _scannerSubscriber;
        private readonly Func<Task<bool>> _preCheck;
        /// <summary>
        /// Receives the tick period in milliseconds; a period of 1.5 seconds arrives as 1500.0.
        /// </summary>
        private readonly Func<double, ITimerTicker> _createTimeTrigger;

        public TriggerFactory(
            IPublisher refreshScreen,
            IBleIntention bleIntention,
            IScannerSubscriber scannerSubscriber,
            Func<Task<bool>> preCheck,
            Func<double, ITimerTicker> createTimeTrigger)
        {
            _refreshScreen = refreshScreen;
            _bleIntention = bleIntention;
            _scannerSubscriber = scannerSubscriber;
            _preCheck = preCheck;
            _createTimeTrigger = createTimeTrigger;
        }

        /// <summary>
        /// Ticks every period (the ticker counts in milliseconds).
        /// </summary>
        public ITrigger<DateTime> CreateTimerTrigger(TimeSpan period) =>
            new TimerTrigger(_createTimeTrigger(period.TotalMilliseconds), _refreshScreen.Publish, action => _ = Execute(action));

        /// <summary>
        /// The raw GUIDs are wrapped in ServiceId and CharacteristicId before being handed to the
        /// trigger together with the Bluetooth intention.
        /// </summary>
        public ITrigger<byte[]> CreateBtleTrigger(Guid serviceUuid, Guid characteristicUuid) =>
            new BtleTrigger(new ServiceId(serviceUuid), new CharacteristicId(characteristicUuid), _bleIntention,
                _refreshScreen.Publish, action => _ = Execute(action));

        public ITrigger<string> CreateScannerTrigger() =>
            new ScannerTrigger(_refreshScreen.Publish, action => _ = Execute(action), _scannerSubscriber);

        /// <summary>
        /// Awaits the pre-check and runs the action only when it returns true; when it returns
        /// false the trigger event is dropped, not queued for later.
        /// </summary>
        private async Task Execute(Action action)
        {
            if (await _preCheck())
                action();
        }
    }
}
