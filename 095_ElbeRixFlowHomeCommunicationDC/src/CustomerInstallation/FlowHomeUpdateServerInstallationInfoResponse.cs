/*
 * Version 1 response with no fields of its own, confirming a server installation info update.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CustomerInstallation
{
	public class FlowHomeUpdateServerInstallationInfoResponse : BcObject
	{
		public FlowHomeUpdateServerInstallationInfoResponse()
		{
			Version = 1;
		}
	}
}
