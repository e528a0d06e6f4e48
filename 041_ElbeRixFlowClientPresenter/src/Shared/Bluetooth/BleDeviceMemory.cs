/*
 * Remembers, per user, the BLE device last used for a given service and characteristic, keeping
 * every record in one serialized array under a single preferences key. GetPreviousDevice reads and
 * deserializes that array and returns the first record matching the current user, service and
 * characteristic. SaveDevice reads the same array, drops matching records, adds the new one and
 * writes the whole array back. Missing or unreadable stored data counts as an empty list.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Bluetooth
{
    public class BleDeviceMemory : IBleDeviceMemory
    {

        private const string BleDeviceMemoryKey = "se.flow.ng.BLE_DEVICE_MEMORY";
        /// <summary>
        /// Invoked on each match check and save, so the user is resolved at call time rather than
        /// at construction.
        /// </summary>
        private readonly Func<string> _getUser;
        private readonly IPreferencesStore _store;
        private readonly ISerializer _serializer;
        private readonly IExceptionCaughtLogger _exceptionCaughtLogger;

        public BleDeviceMemory(Func<string> getUser, IPreferencesStore store, ISerializer serializer, IExceptionCaughtLogger exceptionCaughtLogger)
        {
            _getUser = getUser;
            _store = store;
            _serializer = serializer;
            _exceptionCaughtLogger = exceptionCaughtLogger;
        }


        public IMaybe<(string DeviceName, DeviceId DeviceId)> GetPreviousDevice(ServiceId serviceId, CharacteristicId characteristicId)
        {
            var data = ReadFromStore();
            var deviceRecord = data.FirstOrNone(d => IsUserDeviceMatch(d, (Guid)serviceId, (Guid)characteristicId));

            // A record stored without a name comes back with an empty string as its name.
            return deviceRecord.Select(d => (d.DeviceName ?? "", new DeviceId(d.DeviceId ?? Guid.Empty)));
        }

        private BleDeviceUserRecord[] ReadFromStore()
        {
            return _store.GetString(BleDeviceMemoryKey)
                         .Select(ParseData)
                         .Otherwise(() => new BleDeviceUserRecord[] { });
        }


        private BleDeviceUserRecord[] ParseData(string data)
        {
            // A deserialization failure is logged through Try and yields an empty array, so the
            // next SaveDevice replaces the unreadable value.
            return _exceptionCaughtLogger.Try(() => _serializer.Deserialize<BleDeviceUserRecord[]>(data))
                .Otherwise(() => new BleDeviceUserRecord[] { });
        }

        private class BleDeviceUserRecord
        {
            public string User { get; set; }
            public Guid? DeviceId { get; set; }
            public Guid? ServiceId { get; set; }
            public Guid? CharacteristicId { get; set; }
            public string DeviceName { get; set; }

            public BleDeviceUserRecord()
            {
            }

            public BleDeviceUserRecord(string user, Guid deviceId, Guid serviceId, Guid characteristicId, string deviceName)
            {
                User = user;
                DeviceId = deviceId;
                ServiceId = serviceId;
                CharacteristicId = characteristicId;
                DeviceName = deviceName;
            }
        }

        private bool IsUserDeviceMatch(BleDeviceUserRecord deviceRecord, Guid serviceId, Guid characteristicId)
        {

            // User names are compared ordinally ignoring case; records without a DeviceId never
            // match, so they are neither returned nor removed by SaveDevice.
            return _getUser().Equals(deviceRecord.User, StringComparison.OrdinalIgnoreCase)
                   && deviceRecord.ServiceId == serviceId
                   && deviceRecord.CharacteristicId == characteristicId
                   && deviceRecord.DeviceId.HasValue;
        }

        public void SaveDevice(DeviceId deviceId, ServiceId serviceId, CharacteristicId characteristicId, string deviceName)
        {
            var record = new BleDeviceUserRecord(_getUser(), (Guid)deviceId, (Guid)serviceId, (Guid)characteristicId, deviceName);
            // Removing matches before adding keeps one record per user, service and
            // characteristic: saving device A then device B for the same pair leaves only B.
            _store.PutString(BleDeviceMemoryKey,
                _serializer.Serialize(ReadFromStore().Where(d => !IsUserDeviceMatch(d, (Guid)serviceId, (Guid)characteristicId)).And(record)));
        }
    }
}
