/*
 * Immutable holder for one bond change: previous state, new state and device, each null when the
 * intent carried no usable value.
 */
using Android.Bluetooth;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Bluetooth;

public class BluetoothBondStateChangedEventArgs
{
    public BluetoothBondStateChangedEventArgs(Bond? oldState, Bond? newState, BluetoothDevice? device)
    {
        OldState = oldState;
        NewState = newState;
        Device = device;
    }

    public Bond? OldState { get; }

    public Bond? NewState { get; }

    public BluetoothDevice? Device { get; }
}
