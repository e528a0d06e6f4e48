/*
 * Version 1 request that reports a server installation under a license key. It carries an
 * on-premise flag, an endpoint, a Flow version string and a list of per-connector details, which
 * stays null unless the sender sets it.
 */
using System.Collections.Generic;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.CustomerInstallation
{
	public class FlowHomeUpdateServerInstallationInfoRequest : FlowHomeRequest
	{
		public FlowHomeUpdateServerInstallationInfoRequest()
		{
			Version = 1;
		}

		public string LicenseKey { get; set; }
		public bool InstallationOnPremise { get; set; }
		public string ServerEndpoint { get; set; }
		public string FlowVersion { get; set; }
		public List<ServerInstallationConnectorInfo> ConnectorInfos { get; set; }
	}
}
