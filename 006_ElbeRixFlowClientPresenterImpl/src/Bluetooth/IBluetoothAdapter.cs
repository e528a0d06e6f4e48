/*
 * Wraps a BLE stack. It exposes the radio state and scan flag, starts and stops scans for a
 * service id, and connects to or disconnects a device by id.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using Plugin.BLE.Abstractions.Contracts;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Bluetooth
{
    public interface IBluetoothAdapter
    {
        Plugin.BLE.Abstractions.Contracts.BluetoothState State { get; }
        bool IsScanning { get; }

        Task StartScanningForDevices(ServiceId serviceId);
        Task StopScanningForDevices();
        Task<IDevice> ConnectToKnownDevice(DeviceId deviceId, CancellationToken cancellationToken);
        Task DisconnectDevice(IDevice device);
    }
}
