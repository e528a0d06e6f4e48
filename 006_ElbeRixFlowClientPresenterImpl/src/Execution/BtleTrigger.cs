/*
 * Turns Bluetooth LE notifications from one service characteristic into trigger events. Start
 * registers a callback with the injected BLE intention. Each received byte array is handed to the
 * execute delegate, which runs onNext and then refreshes the screen. Stop forwards to the
 * intention.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Engine.Model.Triggers;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class BtleTrigger : ITrigger<byte[]>
    {
        private readonly ServiceId _serviceUuid;
        private readonly CharacteristicId _characteristicUuid;
        private readonly IBleIntention _bleIntention;
        private readonly Action _refreshScreen;
        private readonly Action<Action> _execute;

        public BtleTrigger(ServiceId serviceUuid, CharacteristicId characteristicUuid, IBleIntention bleIntention,
            Action refreshScreen, Action<Action> execute)
        {
            _serviceUuid = serviceUuid;
            _characteristicUuid = characteristicUuid;
            _bleIntention = bleIntention;
            _refreshScreen = refreshScreen;
            _execute = execute;
        }

        public void Start(Func<byte[], Task> onNext)
        {
            _bleIntention.Start(_serviceUuid, _characteristicUuid, bytes =>
            {
                _execute(async () =>
                {
                    await onNext(bytes);
                    // The refresh runs only after onNext has completed, so the screen shows what
                    // onNext changed; if onNext throws, this line is not reached.
                    _refreshScreen();
                });
            });
        }

        public void Stop()
        {
            _bleIntention.Stop();
        }
    }
}
