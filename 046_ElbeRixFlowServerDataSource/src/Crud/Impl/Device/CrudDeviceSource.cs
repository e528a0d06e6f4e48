namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Device
{
    using System;
    using System.Collections.Generic;

    using Communication.DC;
    using Communication.DC.Administration;

    using Sources;
    using Util;

    public class CrudDeviceSource : IDeviceSource, ITableDeclarant
    {
        public CrudDeviceSource(ICrudStore store)
        {
            Store = store;
        }

        public ICrudStore Store { get; }

        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return this.Declare<DeviceRecord>();
        }
        public ICrudStore Archive { get; }

        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        public IEnumerable<SharedDevice> GetDevices()
        {
            return From(devices => devices.ConvertAll(d => d.ToDomain()));
        }

        /// <summary>
        /// Returns the devices whose LastUser equals the given id, so only devices last used by
        /// that user are included. The result is empty if none match.
        /// </summary>
        public IEnumerable<SharedDevice> GetDevices(string lastestUserId)
        {
            return From(devices =>
                devices.When(d => d.LastUser).IsEqualTo(lastestUserId).ConvertAll(d => d.ToDomain()));
        }

        /// <summary>
        /// Looks the device up by DeviceId. QuerySingle yields a Maybe, and when no row matches,
        /// Otherwise supplies null. The cast to SharedDeviceStatus? lets both branches share one
        /// nullable type.
        /// </summary>
        public SharedDeviceStatus? GetDeviceStatusOrNull(string deviceId)
        {
            return From(devices => devices.When(d => d.DeviceId).IsEqualTo(deviceId)
                .QuerySingle()
                .Select(d => d.ToDomain())
                .Select(d => (SharedDeviceStatus?) d.Status)
                .Otherwise(() => null));
        }

        public void SaveDevice(SharedDevice device)
        {
            On(devices => devices.InsertOrReplace(DeviceRecord.FromDomain(device)));
        }

        /// <summary>
        /// Changes only LastUser and LastLogin on the row matching deviceId, leaving name, type and
        /// status as stored. Unlike SaveDevice, it does not write a whole record.
        /// </summary>
        public void UpdateDevice(string deviceId, string userId, DateTime timestamp)
        {
            On(devices => devices.When(d => d.DeviceId).IsEqualTo(deviceId)
                .Set(d => d.LastUser).To(userId)
                .Set(d => d.LastLogin).To(timestamp)
                .Execute());
        }

        private T From<T>(Func<CrudTable<DeviceRecord>, T> func)
            => Store.From(func);

        private void On(Action<CrudTable<DeviceRecord>> action)
            => Store.On(action);
    }
}
