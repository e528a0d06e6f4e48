using System;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace ElbeRix.Flow.Client.Presenter.Impl.Bluetooth
{
    /// <summary>
    /// Wraps the shared Plugin.BLE adapter; every instance subscribes to the same global events and
    /// never unsubscribes, so each extra instance delivers every event once more.
    /// </summary>
    public class BluetoothAdapter : IBluetoothAdapter
    {
        bool _foundAnyDevices;
        bool _scannedWithServiceId;
        bool _manualStop;

        public BluetoothAdapter(
            Action<IDevice> onDeviceAdvertise,
            Action<IDevice> onDeviceConnectionLost,
            Action<IDevice> onDeviceDisconnected,
            Action onScanTimeout,
            Action<BluetoothState> onBluetoothStateChanged)
        {
            Plugin.BLE.CrossBluetoothLE.Current.Adapter.DeviceAdvertised += (sender, args) =>
            {
                // Devices without a name are reported only while the scan uses the service id.
                if (!string.IsNullOrWhiteSpace(args.Device.Name) ||
                    _scannedWithServiceId) // In case we scan with service id we want to still find devices without names (esp. .NET core device doesn't report a name)
                {
                    _foundAnyDevices = true; // Remember that we found atleast one device
                    onDeviceAdvertise(args.Device);
                }
            };
            Plugin.BLE.CrossBluetoothLE.Current.Adapter.DeviceConnectionLost += (sender, args) =>
                onDeviceConnectionLost(args.Device);
            Plugin.BLE.CrossBluetoothLE.Current.Adapter.DeviceDisconnected += (sender, args) =>
                onDeviceDisconnected(args.Device);
            Plugin.BLE.CrossBluetoothLE.Current.Adapter.ScanTimeoutElapsed += (sender, args) =>
            {
                // Reached on timeout. A manual stop, any found device or a scan without service id
                // ends the scan here.
                if (_manualStop || _foundAnyDevices || !_scannedWithServiceId)
                {
                    // End scan only if there was at least on device found and this is not a service scan with restart.
                    onScanTimeout();
                    return;
                }

                // Only a service id scan that found nothing gets here; it retries once without a
                // filter, and because the flag is cleared the next timeout ends the scan.
                if (!_foundAnyDevices && _scannedWithServiceId)
                {
                    // We found no device advertising the service id. Scan again without service id and hope for the best.
                    _scannedWithServiceId = false;
                    // The retry task is not awaited, so its failures are not seen here.
                    Plugin.BLE.CrossBluetoothLE.Current.Adapter.StartScanningForDevicesAsync(new Guid[] { });
                }
            };
            Plugin.BLE.CrossBluetoothLE.Current.StateChanged += (sender, args) =>
                onBluetoothStateChanged(args.NewState);
        }

        public BluetoothState State => Plugin.BLE.CrossBluetoothLE.Current.State;
        public bool IsScanning => Plugin.BLE.CrossBluetoothLE.Current.Adapter.IsScanning;

        public Task StartScanningForDevices(ServiceId serviceId)
        {
            // Resets the state for a new scan before it starts, so a late timeout from the
            // previous scan reads the new values.
            _foundAnyDevices = false;
            _scannedWithServiceId = true;
            _manualStop = false;
            return Plugin.BLE.CrossBluetoothLE.Current.Adapter.StartScanningForDevicesAsync(new[] { (Guid)serviceId });
        }

        public Task StopScanningForDevices()
        {
            // Set before stopping so a timeout that fires during the stop ends the scan instead of
            // retrying.
            _manualStop = true;
            return Plugin.BLE.CrossBluetoothLE.Current.Adapter.StopScanningForDevicesAsync();
        }

        public Task<IDevice> ConnectToKnownDevice(DeviceId deviceId, CancellationToken cancellationToken)
        {
            // default leaves the connect parameters to the library.
            return Plugin.BLE.CrossBluetoothLE.Current.Adapter.ConnectToKnownDeviceAsync((Guid)deviceId, default, cancellationToken);
        }

        public Task DisconnectDevice(IDevice device)
        {
            return Plugin.BLE.CrossBluetoothLE.Current.Adapter.DisconnectDeviceAsync(device);
        }
    }
}
