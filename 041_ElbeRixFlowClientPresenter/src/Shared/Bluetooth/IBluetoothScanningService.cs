/*
 * Scans for devices offering a service, reporting each advertised device, the end of scanning and
 * failures through callbacks; StopScanning ends it.
 */
using ElbeRix.Framework.Util;
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public interface IBluetoothScanningService
    {
        void StartScanning(
            ServiceId serviceId,
            Action<BleDevice> deviceAdvertised,
            Action stoppedScanning,
            Action<string> onFailed);
        void StopScanning();
    }
}
