/*
 * A row of the DBDevice table keyed by DeviceId, with conversions to and from SharedDevice. Status
 * and Type are stored as the integer values of their enums and cast back on read. Existing rows
 * are therefore read according to the enums' current numeric values.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Device
{
    using System;

    using Communication.DC;
    using Communication.DC.Administration;

    [Table("DBDevice")]
    public class DeviceRecord
    {
        public DeviceRecord()
        {

        }

        public static DeviceRecord FromDomain(SharedDevice dev)
        {
            return new DeviceRecord
            {
                DeviceId = dev.DeviceId,
                LastLogin = dev.LastLogin,
                LastUser = dev.LastUser,
                Name = dev.Name,
                Status = (int) dev.Status,
                Type = (int) dev.Type
            };
        }

        /// <summary>
        /// The constructor takes its arguments in this order: client type, name, last login, last
        /// user, status, then device id.
        /// </summary>
        public SharedDevice ToDomain()
        {
            return new SharedDevice((SharedClientType) Type, Name, LastLogin, LastUser, (SharedDeviceStatus) Status,
                DeviceId);
        }

        [PrimaryKey]
        public string DeviceId { get; set; }

        public DateTime LastLogin { get; set; }

        public string LastUser { get; set; }

        public int Status { get; set; }

        public int Type { get; set; }

        public string Name { get; set; }
    }
}
