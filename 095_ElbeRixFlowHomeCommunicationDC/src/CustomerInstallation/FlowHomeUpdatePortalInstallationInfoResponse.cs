/*
 * Version 1 response with no fields of its own, confirming a portal installation info update.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CustomerInstallation
{
	public class FlowHomeUpdatePortalInstallationInfoResponse : BcObject
	{
		public FlowHomeUpdatePortalInstallationInfoResponse()
		{
			Version = 1;
		}
	}
}
