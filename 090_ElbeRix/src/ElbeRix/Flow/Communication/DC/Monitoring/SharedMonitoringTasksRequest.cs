/*
 * Extended query request for monitored tasks. It adds a language, filters on calculated process
 * identity and assignee identity, a strict-filter flag, and property filters keyed by name.
 */
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringTasksRequest : SharedExtendedQueryRequest
    {
        public string LanguageCode { get; set; }
        public string CalculatedProcessIdentityFilter { get; set; }
        public bool StrictFilter { get; set; }
        public string AssigneeIdentityFilter { get; set; }
        public Dictionary<string, string> PropertyFilterList { get; set; }
    }
}
