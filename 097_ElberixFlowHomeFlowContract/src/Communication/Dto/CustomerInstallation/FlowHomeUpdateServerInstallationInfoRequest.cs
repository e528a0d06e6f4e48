/*
 * Request that reports a server installation for a license key: whether it runs on premise, its
 * endpoint, its Flow version string and one ServerInstallationConnectorInfo per connector. The
 * constructor sets Version 1 but leaves ConnectorInfos null, so the list stays missing until the
 * sender assigns it.
 */
using System.Collections.Generic;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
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
