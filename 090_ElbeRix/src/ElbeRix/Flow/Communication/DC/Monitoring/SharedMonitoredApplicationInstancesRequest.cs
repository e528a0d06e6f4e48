/*
 * Extended query request for one application's instances in a given language. The constants name
 * the start-time, end-time and identifier columns.
 */
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using System;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoredApplicationInstancesRequest : SharedExtendedQueryRequest
    {
        public const string START_TIME_COLUMN_NAME = "__startTime";
        public const string END_TIME_COLUMN_NAME = "__endTime";
        public const string IDENTIFIER_COLUMN_NAME = "__id";

        public Guid ApplicationIdentity { get; set; }
        public string LanguageCode { get; set; }
    }
}
