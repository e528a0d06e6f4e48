/*
 * Extends the shared extended query request with an application identity and a language code, and
 * defines three reserved column names for queries.
 */
using System;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
	public class SharedMonitoredApplicationInstancesRequest : SharedExtendedQueryRequest
	{
		public const String START_TIME_COLUMN_NAME = "__startTime";
		public const String END_TIME_COLUMN_NAME = "__endTime";
		public const String IDENTIFIER_COLUMN_NAME = "__id";
		public Guid ApplicationIdentity {get;set;}
		public String LanguageCode {get;set;}
	}
}
