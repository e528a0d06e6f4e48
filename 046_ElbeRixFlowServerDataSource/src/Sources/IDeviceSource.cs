/*
 * Declares device records: a nullable status lookup by device id, listing all devices or one
 * user's devices, saving, and updating a device's user and time.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    public interface IDeviceSource
    {
        SharedDeviceStatus? GetDeviceStatusOrNull(string deviceId);

        IEnumerable<SharedDevice> GetDevices();

        IEnumerable<SharedDevice> GetDevices(string lastestUserId);
        void SaveDevice(SharedDevice device);

        void UpdateDevice(string deviceId, string userId, DateTime timestamp);
    }
}
