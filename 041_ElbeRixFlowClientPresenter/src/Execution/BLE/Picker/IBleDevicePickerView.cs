/*
 * View for the Bluetooth device picker. Initialize sets the texts, the starting device list and
 * the busy and scanning flags in one call. After that, the list changes device by device and each
 * flag is set on its own.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;

namespace ElbeRix.Flow.Client.Presenter.Execution.BLE.Picker
{
    public interface IBleDevicePickerView
    {
        void Initialize(string noDevicesAvailable, string selectDeviceTitle, IReadOnlyList<BleDevice> devices, bool busy, bool scanning);
        void ClearDevices();
        void AddDevice(BleDevice device);
        void UpdateDevice(BleDevice device);
        void SetBusy(bool busy);
        void Close();
        void SetIsScanning(bool scanning);
    }
}
