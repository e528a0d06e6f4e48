/*
 * One monitored application instance, holding its public property values keyed by name, a start
 * time, and an end time that stays null until set. PublicProperties starts empty.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringApplicationInstance
    {
        public SharedMonitoringApplicationInstance()
        {
            PublicProperties = new Dictionary<string, string>();
        }

        public string InstanceIdenfier { get; set; }
        public Dictionary<string, string> PublicProperties { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime? EndTimeOrNull { get; set; }
    }
}
