/*
 * Version 1 response with no fields of its own, confirming a Portal2 installation info update.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CustomerInstallation
{
	public class FlowHomeUpdatePortal2InstallationInfoResponse : BcObject
	{
		public FlowHomeUpdatePortal2InstallationInfoResponse()
		{
			Version = 1;
		}
	}
}
