/*
 * Keeps a single BLE connection and a device scan, driven by an adapter that the factory builds
 * around this class's callbacks. Start checks permission and adapter state, stops any scan, and
 * cancels a pending connect to another device. It then disconnects the current device, connects
 * with a 10-second timeout, subscribes to the characteristic and forwards its notified bytes to
 * the caller's listener. Every status change goes through UpdateState, which replaces _state and
 * publishes it. Scanning stores advertise and stop callbacks that adapter events invoke until
 * StopScanning clears them.
 */
using IdentityModel;
using ElbeRix.Flow.Client.Presenter.Impl.Bluetooth;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Bluetooth
{
    public class BluetoothService : IBluetoothConnectionService, IBluetoothScanningService
    {
        private readonly IBluetoothAdapter _bluetoothAdapter;
        private readonly IBluetoothStrings _bluetoothStrings;
        private readonly IBluetoothPermissionHandler _bluetoothPermissionHandler;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;

        /// <summary>
        /// UpdateState publishes every new state through this, and Subscribe registers listeners on
        /// it.
        /// </summary>
        private readonly SingleReceiver<BluetoothUpdateData> _statusUpdateReceiver = new SingleReceiver<BluetoothUpdateData>();

        /// <summary>
        /// Last published state, returned by CurrentState. It starts as Unconnected with no device
        /// id.
        /// </summary>
        private BluetoothUpdateData _state;
        /// <summary>
        /// Set only after a successful connect and cleared by Stop. Notified bytes are forwarded
        /// only while it is Some.
        /// </summary>
        private IMaybe<Action<byte[]>> _valueListener = Actually.No<Action<byte[]>>();
        /// <summary>
        /// Device and characteristic set by AttachListenerToDevice. A later Start disconnects it
        /// first, and Stop disconnects it and resets it to None.
        /// </summary>
        private IMaybe<BleConnection> _currentConnection = Actually.No<BleConnection>();

        /// <summary>
        /// Both scan callbacks come from StartScanning and are invoked by adapter events.
        /// StopScanning resets them to None so that later events are ignored.
        /// </summary>
        private IMaybe<Action<BleDevice>> _deviceAdvertised = Actually.No<Action<BleDevice>>();
        private IMaybe<Action> _scanningStopped = Actually.No<Action>();

        /// <summary>
        /// Holds the token source of the connect in progress, so CancelConnection (called from
        /// Stop, or from a Start for a different device) can cancel it.
        /// </summary>
        private readonly SingleUse<CancellationTokenSource> _cancellationConnectionSource = new SingleUse<CancellationTokenSource>();

        public BluetoothService(IBluetoothAdapterFactory adapterFactory, IBluetoothStrings bluetoothStrings, IBluetoothPermissionHandler bluetoothPermissionHandler, IExceptionCaughtLogger exceptionCaughtLogger)
        {
            _bluetoothStrings = bluetoothStrings;
            _bluetoothPermissionHandler = bluetoothPermissionHandler;
            _exceptionCaughtLogger = exceptionCaughtLogger;

            _state = new BluetoothUpdateData(Actually.No<DeviceId>(), _bluetoothStrings.Unconnected, BluetoothStatus.Unconnected);
            // _bluetoothStrings and _state are assigned before the adapter is created, because the
            // callbacks handed over here build state strings from _bluetoothStrings.
            _bluetoothAdapter = adapterFactory.Create(OnDeviceAdvertise, OnDeviceConnectionLost, OnDeviceDisconnected, OnScanTimeoutElapsed, OnAdapterStateChanged);
        }

        /// <summary>
        /// Only On and Off change the status. On publishes Unconnected even if a connection is
        /// recorded, and other adapter states are ignored.
        /// </summary>
        private void OnAdapterStateChanged(Plugin.BLE.Abstractions.Contracts.BluetoothState state)
        {
            switch (state)
            {
                case Plugin.BLE.Abstractions.Contracts.BluetoothState.On:
                    UpdateState(string.Empty, BluetoothStatus.Unconnected);
                    break;
                case Plugin.BLE.Abstractions.Contracts.BluetoothState.Off:
                    UpdateState(string.Empty, BluetoothStatus.Unavailable);
                    break;
            }
        }

        public async Task Start(string name, DeviceId deviceId, ServiceId serviceId, CharacteristicId characteristic, Action<byte[]> onValue, Action<string> onFailed)
        {
            if (!await CanConnect(name, onFailed))
            {
                return;
            }

            // Read before TryConnectToBleDeviceService stops the scan, so the scan can be resumed
            // below.
            var wasScanning = _bluetoothAdapter.IsScanning;
            await TryConnectToBleDeviceService(name, deviceId, serviceId, characteristic, onValue, onFailed);

            // Scanning resumes with the same service id only when no connection is recorded after
            // the attempt.
            if (wasScanning && _currentConnection.IsNone())
            {
                await _bluetoothAdapter.StartScanningForDevices(serviceId);
            }

        }

        private async Task TryConnectToBleDeviceService(string name, DeviceId deviceId, ServiceId serviceId, CharacteristicId characteristic, Action<byte[]> onValue, Action<string> onFailed)
        {
            if (_bluetoothAdapter.IsScanning)
            {
                await _bluetoothAdapter.StopScanningForDevices();
            }

            // A second Start for the device already being connected returns at once. For a
            // different device, the pending attempt is cancelled and this one goes ahead.
            if (_state.Status == BluetoothStatus.Connecting)
            {
                if (!_state.DeviceId.ValueEquals(deviceId))
                {
                    CancelConnection();
                }
                else
                {
                    return;
                }
            }

            try
            {
                var ctx = new CancellationTokenSource();
                // The source is registered before the first await so that CancelConnection can
                // reach this attempt at any later point.
                _cancellationConnectionSource.Put(ctx);

                UpdateState(deviceId.ToSome(), name, BluetoothStatus.Connecting);
                // The previous device is disconnected first. The 10-second timeout is armed only
                // afterwards, so time spent disconnecting is not counted against it.
                await _currentConnection.Match(DisconnectConnectedDevice, () => Task.CompletedTask);
                ctx.CancelAfter(TimeSpan.FromSeconds(10));

                var device = await _bluetoothAdapter.ConnectToKnownDevice(deviceId, ctx.Token);
                // The source is disposed once the connect returns, so the timeout does not cover
                // attaching to the service below.
                _cancellationConnectionSource.Do(c => c.Dispose());

                await AttachListenerToDevice(device, serviceId, characteristic);

                // Assigned only after the characteristic is subscribed, so bytes notified before
                // this line go to whatever listener was set earlier, if any.
                _valueListener = onValue.ToSome();
                UpdateState(device.Name, BluetoothStatus.Connected);
            }
            catch (Exception e)
            {
                // Timeouts, cancellations, missing services or characteristics, and adapter errors
                // all end here with status FailedToConnect.
                HandleConnectionExceptions(e, name, onFailed);
            }
        }

        /// <summary>
        /// Permission is checked before adapter state. Both failures report through onFailed, but
        /// only the adapter-off case also publishes Unavailable.
        /// </summary>
        private async Task<bool> CanConnect(string name, Action<string> onFailed)
        {
            if (!await _bluetoothPermissionHandler.RequestBluetoothPermission())
            {
                onFailed?.Invoke(_bluetoothStrings.MissingPermissions);
                return false;
            }

            if (_bluetoothAdapter.State != Plugin.BLE.Abstractions.Contracts.BluetoothState.On)
            {
                onFailed?.Invoke(_bluetoothStrings.Unavailable);
                UpdateState(name, BluetoothStatus.Unavailable);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A cancellation, requested or by the timeout, is reported as FailedToConnect without
        /// logging; every other error is reported with its message and logged.
        /// </summary>
        private void HandleConnectionExceptions(Exception ex, string name, Action<string> onFailed)
        {
            switch (ex)
            {
                case TaskCanceledException _:
                    UpdateState(name, BluetoothStatus.FailedToConnect);
                    onFailed?.Invoke(_bluetoothStrings.FailedToConnect);
                    break;
                default:
                    UpdateState(name, BluetoothStatus.FailedToConnect);
                    onFailed?.Invoke(ex.Message);
                    _exceptionCaughtLogger.Caught(ex);
                    break;
            }
        }


        private void CancelConnection()
        {
            _cancellationConnectionSource.Do(c => c.Cancel());
        }

        /// <summary>
        /// Errors are logged, not thrown, so a failed disconnect does not block a new connect or
        /// Stop. This method does not reset _currentConnection; Stop does.
        /// </summary>
        private async Task DisconnectConnectedDevice(BleConnection connection)
        {
            try
            {
                await connection.Characteristic.StopUpdatesAsync();
                // Detaching the handler keeps notifications from the old characteristic away from
                // the value listener.
                connection.Characteristic.ValueUpdated -= OnCharacteristicNotification;
                await _bluetoothAdapter.DisconnectDevice(connection.Device);
            }
            catch (Exception e)
            {
                _exceptionCaughtLogger.Caught(e);
            }
        }

        /// <summary>
        /// Throws when the device lacks the service or the characteristic, and the caller reports
        /// that message. The handler is attached before StartUpdatesAsync so that no early
        /// notification is missed.
        /// </summary>
        private async Task AttachListenerToDevice(IDevice device, ServiceId serviceId, CharacteristicId characteristic)
        {
            var service = await device.GetServiceAsync((Guid)serviceId);
            if (service == null)
            {
                throw new Exception("Configured Bluetooth service was not found of the selected device.");
            }

            var chr = await service.GetCharacteristicAsync((Guid)characteristic);
            if (chr == null)
            {
                throw new Exception("Characteristic for Bluetooth service was not found.");
            }
            
            chr.ValueUpdated += OnCharacteristicNotification;
            await chr.StartUpdatesAsync(); 
            _currentConnection = new BleConnection(device, chr).ToSome();
        }

        private void OnCharacteristicNotification(object sender, CharacteristicUpdatedEventArgs e)
        {
            _valueListener.IfSome(v => v.Invoke(e.Characteristic.Value));
        }

        /// <summary>
        /// Connection lost and disconnected are treated alike: both publish ConnectionLost with the
        /// device name, and neither clears the recorded connection or the listener.
        /// </summary>
        private void OnDeviceConnectionLost(IDevice device)
        {
            OnDisconnection(device);
        }

        private void OnDeviceDisconnected(IDevice device)
        {
            OnDisconnection(device);
        }

        private void OnDisconnection(IDevice device)
        {
            UpdateState(device.Name, BluetoothStatus.ConnectionLost);
        }

        /// <summary>
        /// Cancels any pending connect, then disconnects and forgets the device. With no
        /// connection, it still clears the listener and publishes Unconnected.
        /// </summary>
        public async Task Stop()
        {
            CancelConnection();

            await _currentConnection.Match(async conn =>
            {
                await DisconnectConnectedDevice(conn);
                _currentConnection = Actually.No<BleConnection>();
            }, () => Task.CompletedTask);

            _valueListener = Actually.No<Action<byte[]>>();
            UpdateState(string.Empty, BluetoothStatus.Unconnected);
        }

        /// <summary>
        /// Returns immediately. The permission check and the scan start run in a continuation, so
        /// the callbacks may be invoked on another thread.
        /// </summary>
        public void StartScanning(ServiceId serviceId, Action<BleDevice> deviceAdvertised, Action stoppedScanning, Action<string> onFailed)
        {
            _bluetoothPermissionHandler.RequestBluetoothPermission().ContinueWith(r =>
            {
                if (CanStartScanningForService(r, stoppedScanning, onFailed))
                {
                    StartScanningForService(serviceId, deviceAdvertised, stoppedScanning);
                }
            });
        }

        private bool CanStartScanningForService(Task<bool> permission, Action stoppedScanning, Action<string> onFailed)
        {
            // A faulted permission request reports its exception message, while a cancelled or
            // denied one reports MissingPermissions. Every failure path calls stoppedScanning so
            // the caller can reset its UI. An adapter that is off publishes Unavailable without
            // calling onFailed.
            if (permission.IsCanceled || permission.IsFaulted || !permission.Result)
            {
                onFailed(permission.IsFaulted ? permission.Exception?.Message : _bluetoothStrings.MissingPermissions);
                stoppedScanning();
                return false;
            }

            if (_bluetoothAdapter.State != Plugin.BLE.Abstractions.Contracts.BluetoothState.On)
            {
                UpdateState(string.Empty, BluetoothStatus.Unavailable);
                stoppedScanning();
                return false;
            }

            return true;
        }

        private void StartScanningForService(ServiceId serviceId, Action<BleDevice> deviceAdvertised, Action stoppedScanning)
        {
            // Callbacks are stored before the scan starts, so the earliest advertisements already
            // reach the caller.
            _scanningStopped = stoppedScanning.ToSome();
            _deviceAdvertised = deviceAdvertised.ToSome();
            // Fire-and-forget: any scan that is running is stopped before the new one starts with
            // this service id.
            Task.Run(async () =>
            {
                if (_bluetoothAdapter.IsScanning)
                {
                    await _bluetoothAdapter.StopScanningForDevices();
                }
                await _bluetoothAdapter.StartScanningForDevices(serviceId);
            });
        }

        /// <summary>
        /// The timeout only notifies the caller. The callbacks stay set until StopScanning or a new
        /// StartScanning replaces them.
        /// </summary>
        private void OnScanTimeoutElapsed()
        {
            _scanningStopped.IfSome(s => s.Invoke());
        }

        private void OnDeviceAdvertise(IDevice device)
        {
            // Each advertisement is turned into a BleDevice holding the device's name, id and
            // RSSI.
            _deviceAdvertised.IfSome(disc => disc.Invoke(new BleDevice(device.Name, new DeviceId(device.Id), device.Rssi)));
        }

        /// <summary>
        /// The callbacks are cleared before the adapter is told to stop, so no advertise or timeout
        /// event after this call reaches the caller.
        /// </summary>
        public void StopScanning()
        {
            _scanningStopped = Actually.No<Action>();
            _deviceAdvertised = Actually.No<Action<BleDevice>>();

            Task.Run(async () =>
            {
                if (_bluetoothAdapter.IsScanning)
                {
                    await _bluetoothAdapter.StopScanningForDevices();
                }
            });
        }




        public void Subscribe(Action<BluetoothUpdateData> action)
        {
            _statusUpdateReceiver.Subscribe(action);
        }

        public BluetoothUpdateData CurrentState()
        {
            return _state;
        }

        /// <summary>
        /// This overload carries no device id. Only the Connecting update sets one, and
        /// TryConnectToBleDeviceService compares it to spot a repeated Start.
        /// </summary>
        public void UpdateState(string deviceName, BluetoothStatus status)
        {
            UpdateState(Actually.No<DeviceId>(), deviceName, status);
        }

        private void UpdateState(IMaybe<DeviceId> deviceId, string deviceName, BluetoothStatus status)
        {
            _state = new BluetoothUpdateData(deviceId, StateString(deviceName, status), status);
            _statusUpdateReceiver.Publish(_state);
        }

        /// <summary>
        /// The device name is used only for Connecting, Connected and ConnectionLost. For example,
        /// Connecting with "Scanner A" gives the BleConnecting text, a space, then "Scanner A".
        /// Unconnected and any unlisted status fall back to the Unconnected text.
        /// </summary>
        private string StateString(string deviceName, BluetoothStatus status)
        {
            switch (status)
            {
                case BluetoothStatus.Connecting:
                    return _bluetoothStrings.Connecting(deviceName);
                case BluetoothStatus.Connected:
                    return _bluetoothStrings.Connected(deviceName);
                case BluetoothStatus.ConnectionLost:
                    return _bluetoothStrings.LostConnection(deviceName);
                case BluetoothStatus.FailedToConnect:
                    return _bluetoothStrings.FailedToConnect;
                case BluetoothStatus.NoDevice:
                    return _bluetoothStrings.NoDeviceSelected;
                case BluetoothStatus.Unavailable:
                    return _bluetoothStrings.Unavailable;
                default:
                    return _bluetoothStrings.Unconnected;
            }
        }
    }
}
