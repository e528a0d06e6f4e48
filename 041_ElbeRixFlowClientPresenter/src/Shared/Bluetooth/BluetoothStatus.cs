/*
 * Connection states Idle through NoDeviceSelected, numbered 0 to 6; the four trailing names are
 * aliases, so Unconnected equals Idle.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public enum BluetoothStatus
    {
        Idle,
        Connecting,
        Connected,
        Failed,
        Unavailable,
        LostConnection,
        NoDeviceSelected,
        Unconnected = Idle,
        FailedToConnect = Failed,
        ConnectionLost = LostConnection,
        NoDevice = NoDeviceSelected
    }
}
