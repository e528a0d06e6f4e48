/*
 * Extends the shared extended query request with a language code, process-identity and assignee
 * filters, and a strict-filter flag.
 */
using System;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
	public class SharedMonitoringTasksRequest : SharedExtendedQueryRequest
	{
		public String LanguageCode { get; set; }
		public String CalculatedProcessIdentityFilter { get; set; }
		public Boolean StrictFilter { get; set; }
		public String AssigneeIdentityFilter { get; set; }

	}
}
