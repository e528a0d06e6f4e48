/*
 * Implements the Bluetooth connection, state, subscription and scanning interfaces without any
 * effect. State is always the same idle snapshot, Start and Stop return completed tasks, and
 * scanning and subscribing do nothing.
 */
using System;
using System.Threading.Tasks;

using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public class NullBluetoothService : IBluetoothConnectionService, IBluetoothConnectionServiceState, ISubscribable<BluetoothUpdateData>, IBluetoothScanningService
    {
        /// <summary>
        /// One shared snapshot with no device id and idle status, returned by every CurrentState
        /// call.
        /// </summary>
        private static readonly BluetoothUpdateData Idle = new BluetoothUpdateData(Actually.No<DeviceId>(), "", BluetoothStatus.Idle);

        public BluetoothUpdateData CurrentState()
        {
            return Idle;
        }

        /// <summary>
        /// Neither onValue nor onFailed is ever called, so callers receive no data and no error.
        /// </summary>
        public Task Start(string name, DeviceId deviceId, ServiceId serviceId, CharacteristicId characteristic,
            Action<byte[]> onValue, Action<string> onFailed)
        {
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// No callback is invoked, not even stoppedScanning, so callers waiting for scan results or
        /// its end hear nothing.
        /// </summary>
        public void StartScanning(ServiceId serviceId, Action<BleDevice> deviceAdvertised, Action stoppedScanning, Action<string> onFailed)
        {
        }

        public void StopScanning()
        {
        }

        /// <summary>
        /// The action is not kept, so subscribers receive no updates.
        /// </summary>
        public void Subscribe(Action<BluetoothUpdateData> action)
        {
        }
    }
}
