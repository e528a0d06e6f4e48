/*
 * Holds settings for synchronizing from an Azure directory tenant; the schedule values go to
 * SharedSyncSourceBase through the constructor, and the tenant and credential members are set
 * afterwards.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedAdAzureConfig : SharedSyncSourceBase
    {
        public SharedAdAzureConfig(bool scheduleSync, int syncHour, int syncMinute, string lastSynchronization) : base(scheduleSync, syncHour, syncMinute, lastSynchronization) {

        }
        public string Tenant { get; set; }
        public string ApplicationId { get; set; }
        public string ClientId { get; set; }
        public string ApplicationSecret { get; set; }
        public bool IncludeDomain { get; set; }
    }
}
