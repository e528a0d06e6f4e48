/*
 * Remembers a device per service and characteristic pair and returns its name and id as a named
 * tuple inside an IMaybe.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IBleDeviceMemory
    {
        IMaybe<(string DeviceName, DeviceId DeviceId)> GetPreviousDevice(ServiceId serviceId, CharacteristicId characteristicId);
        void SaveDevice(DeviceId deviceId, ServiceId serviceId, CharacteristicId characteristicId, string deviceName);
    }
}
