using Plugin.BLE.Abstractions.Contracts;
using System;

namespace ElbeRix.Flow.Client.Presenter.Impl.Bluetooth
{
    /// <summary>
    /// Builds a Bluetooth adapter wired to callbacks for advertising devices, lost and ended
    /// connections, scan timeout and radio state changes.
    /// </summary>
    public interface IBluetoothAdapterFactory
    {
        IBluetoothAdapter Create(
            Action<IDevice> onDeviceAdvertise,
            Action<IDevice> onDeviceConnectionLost,
            Action<IDevice> onDeviceDisconnected,
            Action onScanTimeout,
            Action<BluetoothState> onBluetoothStateChanged);
    }
}
