/*
 * Request that reports a license key together with its portal endpoint. Both are plain strings
 * that nothing here checks, and the constructor sets Version 1.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowHomeUpdatePortalInstallationInfoRequest : FlowHomeRequest
    {
        public FlowHomeUpdatePortalInstallationInfoRequest()
        {
            Version = 1;
        }

        public string LicenseKey { get; set; }

        public string PortalEndpoint { get; set; }
    }
}
