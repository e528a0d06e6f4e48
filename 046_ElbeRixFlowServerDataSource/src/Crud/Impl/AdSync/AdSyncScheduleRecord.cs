using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.AdSync
{
    [Table("DBAdSyncSchedule")]
    public class AdSyncScheduleRecord
    {
        public bool ScheduleSync { get; set; }

        /// <summary>
        /// Hour and minute are copied through as given, with no range check in this class.
        /// </summary>
        public int SyncHour { get; set; }

        public int SyncMinute { get; set; }

        public string LastSynchronization { get; set; }

        /// <summary>
        /// As the only key, SyncSource means saving a schedule replaces the previous schedule for
        /// that source.
        /// </summary>
        [PrimaryKey]
        public SharedSyncSource SyncSource { get; set; }

        /// <summary>
        /// Always writes the row under SharedSyncSource.AdSync, whatever source the config object
        /// carries.
        /// </summary>
        public static AdSyncScheduleRecord FromServerAdLdapConfig(ServerAdLdapConfig config)
        {
            return new AdSyncScheduleRecord
            {
                ScheduleSync = config.ScheduleSync,
                LastSynchronization = config.LastSynchronization,
                SyncHour = config.SyncHour,
                SyncMinute = config.SyncMinute,
                SyncSource = SharedSyncSource.AdSync
            };
        }

        /// <summary>
        /// Always writes the row under SharedSyncSource.AzureAdSync, so it never overwrites the
        /// LDAP schedule row.
        /// </summary>
        public static AdSyncScheduleRecord FromServerAdAzureConfig(ServerAdAzureConfig config)
        {
            return new AdSyncScheduleRecord
            {
                ScheduleSync = config.ScheduleSync,
                LastSynchronization = config.LastSynchronization,
                SyncHour = config.SyncHour,
                SyncMinute = config.SyncMinute,
                SyncSource = SharedSyncSource.AzureAdSync
            };
        }
    }
}
