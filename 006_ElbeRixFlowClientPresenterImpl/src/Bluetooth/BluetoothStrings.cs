/*
 * Provides Bluetooth status and dialog texts, reading the translations object through the delegate
 * on every property or method call. A change of translations therefore shows on the next read
 * without rebuilding this class. The three device methods join the translated prefix and the
 * device name with one space.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using System;

namespace ElbeRix.Flow.Client.Presenter.Impl.Bluetooth
{
    public class BluetoothStrings : IBluetoothStrings
    {
        private readonly Func<Strings.Translations> _translations;

        public BluetoothStrings(Func<Strings.Translations> translations)
        {
            _translations = translations;
        }

        public string NoDeviceSelected => _translations().BleNoDeviceSelected;
        public string Unconnected => _translations().BleUnconnected;
        public string TitleSelectDevice => _translations().BleSelectDevice;
        public string Unavailable => _translations().BleUnavailable;
        public string NoDevicesAvailable => _translations().BleNoDevicesAvailable;
        public string MissingPermissions => _translations().MissingRequiredPermission;
        public string FailedToConnect => _translations().BleFailedToConnect;
        public string Done => _translations().Done;

        /// <summary>
        /// A deviceName of "Printer" gives the BleConnecting text, a space, then "Printer". A null
        /// name leaves just the trailing space, since concatenating null adds nothing.
        /// </summary>
        public string Connecting(string deviceName) => _translations().BleConnecting + " " + deviceName;
        public string Connected(string deviceName) => _translations().BleConnectedTo + " " + deviceName;
        public string LostConnection(string deviceName) => _translations().BleLostConnection + " " + deviceName;
    }
}
