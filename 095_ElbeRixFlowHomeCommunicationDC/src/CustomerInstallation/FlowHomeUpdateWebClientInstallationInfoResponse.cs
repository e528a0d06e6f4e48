/*
 * Version 1 response with no fields of its own, confirming a web client installation info update.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CustomerInstallation
{
	public class FlowHomeUpdateWebClientInstallationInfoResponse : BcObject
	{
		public FlowHomeUpdateWebClientInstallationInfoResponse()
		{
			Version = 1;
		}
	}
}
