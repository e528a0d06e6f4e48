using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.AdSync
{
    [Table("DBAdLdapConfig")]
    public class AdLdapConfigRecord
    {
        public string Domain { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public ServerAdLdapConfig ToDomain(AdSyncScheduleRecord dBAdSyncSchedule)
        {
            // A null dBAdSyncSchedule throws NullReferenceException here.
            return new ServerAdLdapConfig(Domain, User, Password, dBAdSyncSchedule.ScheduleSync, dBAdSyncSchedule.SyncHour, dBAdSyncSchedule.SyncMinute, dBAdSyncSchedule.LastSynchronization);
        }

        public static AdLdapConfigRecord FromDomain(ServerAdLdapConfig config)
        {
            return new AdLdapConfigRecord
            {
                Domain = config.Domain,
                User = config.User,
                Password = config.Password
            };
        }
    }
}
