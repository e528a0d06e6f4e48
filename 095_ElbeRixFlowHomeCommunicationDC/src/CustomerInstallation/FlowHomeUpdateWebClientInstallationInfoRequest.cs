/*
 * Version 1 request that sends a license key and a web client endpoint string so the installation
 * info for that key can be updated.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CustomerInstallation
{
	public class FlowHomeUpdateWebClientInstallationInfoRequest : FlowHomeRequest
	{
		public FlowHomeUpdateWebClientInstallationInfoRequest()
		{
			Version = 1;
		}

		public string LicenseKey { get; set; }
		public string WebClientEndpoint { get; set; }
	}
}
