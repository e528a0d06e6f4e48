/*
 * Texts for Bluetooth scanner pairing and connection messages; most are fixed, while ConnectedTo,
 * BluetoothScannerConnected and SerialNo insert a device name or serial number.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IExternalScannerStrings
    {
        string Ok { get; }
        string Disconnect { get; }
        string ScanPairingBarcode { get; }
        string BluetoothScanner { get; }
        string DisconnectingFromScanner { get; }
        string ConnectingToScanner { get; }
        string DisconnectedFromBluetoothScanner { get; }
        string BleUnavailable { get; }
        string NoBlePermissions { get; }
        string BleDisconnect { get; }

        /// <summary>
        /// Formatting methods, so each call yields a text for the given value.
        /// </summary>
        string ConnectedTo(string deviceName);
        string BluetoothScannerConnected(string deviceName);
        string SerialNo(string serialNo);
    }
}
