/*
 * Version 1 request for creating a studio crash report, which carries the whole report as one
 * string in Data.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CrashReport
{
	public class FlowHomeCreateStudioCrashReportRequest : FlowHomeRequest
	{
		public FlowHomeCreateStudioCrashReportRequest()
		{
			Version = 1;
		}

		public string Data { get; set; }
	}
}
