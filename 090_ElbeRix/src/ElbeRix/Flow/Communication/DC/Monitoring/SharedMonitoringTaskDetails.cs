/*
 * Task detail payload holding public variables keyed by name and the task's roles. The variables
 * property carries the friendly name "Public variables".
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringTaskDetails
    {
        [SharedFriendlyName("Public variables")]
        public Dictionary<string, string> PublicVariables { get; set; }
        public List<SharedRole> Roles { get; set; }
    }
}
