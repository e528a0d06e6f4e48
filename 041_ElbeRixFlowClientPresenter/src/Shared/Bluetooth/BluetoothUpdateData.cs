/*
 * Immutable snapshot of Bluetooth status: an optional device id, a display text and a status
 * value.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public class BluetoothUpdateData
    {
        public BluetoothUpdateData(IMaybe<DeviceId> deviceId, string statusText, BluetoothStatus status)
        {
            DeviceId = deviceId;
            StatusText = statusText;
            Status = status;
        }

        public IMaybe<DeviceId> DeviceId { get; }

        public string StatusText { get; }

        public BluetoothStatus Status { get; }
    }
}
