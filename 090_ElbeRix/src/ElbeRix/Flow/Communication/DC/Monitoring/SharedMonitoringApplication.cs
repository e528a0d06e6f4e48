/*
 * Monitoring summary for one application: display data (icon, title, background colour),
 * descriptions of its public properties, and counts of running and overdue instances.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringApplication
    {
        public Guid ApplicationIdentifier { get; set; }
        public string IconName { get; set; }
        public string ApplicationTitle { get; set; }
        public SharedPublicPropertyDescription[] PublicPropertyDescriptions { get; set; }
        public string BackgroundColor { get; set; }
        public int RunningInstances { get; set; }
        public int OverdueInstances { get; set; }
    }
}
