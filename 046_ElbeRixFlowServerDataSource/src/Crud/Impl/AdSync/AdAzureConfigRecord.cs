using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.AdSync
{
    [Table("DBAdAzureConfig")]
    public class AdAzureConfigRecord
    {
        public string Tenant { get; set; }

        public System.Guid ApplicationId { get; set; }

        public System.Guid ClientId { get; set; }

        public string ApplicationSecret { get; set; }

        public bool IncludeDomain { get; set; }

        public ServerAdAzureConfig ToDomain(AdSyncScheduleRecord syncSchedule)
        {
            // The constructor takes ApplicationSecret before ClientId, which is not the order the
            // properties are declared in. A null syncSchedule throws NullReferenceException.
            return new ServerAdAzureConfig(Tenant, ApplicationId, ApplicationSecret, ClientId, syncSchedule.ScheduleSync, syncSchedule.SyncHour, syncSchedule.SyncMinute, syncSchedule.LastSynchronization, IncludeDomain);
        }

        public static AdAzureConfigRecord FromDomain(ServerAdAzureConfig config)
        {
            return new AdAzureConfigRecord
            {
                Tenant = config.Tenant,
                ApplicationId = config.ApplicationId,
                ApplicationSecret = config.ApplicationSecret,
                ClientId = config.ClientId,
                IncludeDomain = config.IncludeDomain
            };
        }
    }
}
