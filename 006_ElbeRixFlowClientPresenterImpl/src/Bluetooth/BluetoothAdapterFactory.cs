/*
 * Builds a BluetoothAdapter from the five event callbacks, so code that depends on
 * IBluetoothAdapterFactory gets an adapter without naming the concrete class.
 */
using System;
using Plugin.BLE.Abstractions.Contracts;

namespace ElbeRix.Flow.Client.Presenter.Impl.Bluetooth
{
    public class BluetoothAdapterFactory : IBluetoothAdapterFactory
    {
        public IBluetoothAdapter Create(
            Action<IDevice> onDeviceAdvertise,
            Action<IDevice> onDeviceConnectionLost,
            Action<IDevice> onDeviceDisconnected,
            Action onScanTimeout,
            Action<BluetoothState> onBluetoothStateChanged)
        {
            // Each call constructs a new adapter that attaches its own handlers to the shared
            // CrossBluetoothLE events, so two calls deliver every plugin event to both callback
            // sets.
            return new BluetoothAdapter(onDeviceAdvertise, onDeviceConnectionLost, onDeviceDisconnected, onScanTimeout, onBluetoothStateChanged);
        }
    }
}
