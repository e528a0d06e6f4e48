/*
 * Bluetooth texts; fixed ones are properties, while Connected, Connecting and LostConnection are
 * methods taking the device name.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IBluetoothStrings
    {
        string NoDeviceSelected { get; }
        string Unconnected { get; }
        string TitleSelectDevice { get; }
        string Unavailable { get; }
        string NoDevicesAvailable { get; }
        string MissingPermissions { get; }
        string FailedToConnect { get; }
        string Done { get; }
        /// <summary>
        /// These three share their names with BluetoothStatus states.
        /// </summary>
        string Connected(string deviceName);
        string Connecting(string deviceName);
        string LostConnection(string deviceName);
    }
}
