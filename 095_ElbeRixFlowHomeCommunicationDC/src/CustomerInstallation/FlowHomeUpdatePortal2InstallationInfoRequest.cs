/*
 * Version 1 request that sends a license key and a Portal2 endpoint string so the installation
 * info for that key can be updated.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CustomerInstallation
{
	public class FlowHomeUpdatePortal2InstallationInfoRequest : FlowHomeRequest
	{
		public FlowHomeUpdatePortal2InstallationInfoRequest()
		{
			Version = 1;
		}

		public string LicenseKey { get; set; }
		public string Portal2Endpoint { get; set; }
	}
}
