/*
 * Version 1 response whose only data is a flag saying whether an email was sent.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CrashReport
{
	public class FlowHomeCrashReportResponse : BcObject
	{
		public FlowHomeCrashReportResponse()
		{
			Version = 1;
		}

		public bool EmailSent { get; set; }
	}
}
