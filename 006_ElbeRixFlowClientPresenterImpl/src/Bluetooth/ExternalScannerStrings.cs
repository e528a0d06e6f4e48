/*
 * Provides the texts for the external Bluetooth scanner screens, looking each one up through the
 * translations delegate at the time it is read. Texts therefore follow whatever translations
 * object the delegate currently returns. Several entries reuse BLE translations, such as
 * BleUnavailable, BleDisconnect and BleConnectedTo.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using ElbeRix.Flow.Strings;
using System;

namespace ElbeRix.Flow.Client.Presenter.Impl.Bluetooth
{
    public class ExternalScannerStrings : IExternalScannerStrings
    {
        private readonly Func<Translations> _translations;

        public ExternalScannerStrings(Func<Translations> translations)
        {
            _translations = translations;
        }

        public string Ok => _translations().OK;
        public string Disconnect => _translations().Disconnect;
        public string ScanPairingBarcode => _translations().ScanPairingBarcode;
        public string BluetoothScanner => _translations().BluetoothScanner;
        public string DisconnectingFromScanner => _translations().DisconnectingFromScanner;
        public string ConnectingToScanner => _translations().ConnectingToScanner;
        public string DisconnectedFromBluetoothScanner => _translations().DisconnectedFromBluetoothScanner;
        public string BleUnavailable => _translations().BleUnavailable;
        public string NoBlePermissions => _translations().NoBlePermission;
        public string BleDisconnect => _translations().BleDisconnect;

        /// <summary>
        /// Uses the same BleConnectedTo prefix and single-space join as BluetoothStrings.Connected.
        /// </summary>
        public string ConnectedTo(string deviceName) => _translations().BleConnectedTo + " " + deviceName;
        /// <summary>
        /// The separators differ: this one adds ": " before the name, while ConnectedTo and
        /// SerialNo use a single space. For example, SerialNo("123") gives the SerialNo text
        /// followed by " 123".
        /// </summary>
        public string BluetoothScannerConnected(string deviceName) => _translations().BluetoothScannerConnected + ": " + deviceName;
        public string SerialNo(string serialNo) => _translations().SerialNo + " " + serialNo;
    }
}
