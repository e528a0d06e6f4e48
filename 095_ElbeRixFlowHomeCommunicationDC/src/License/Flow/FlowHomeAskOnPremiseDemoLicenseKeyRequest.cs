/*
 * On-premise demo license key request that adds domain, machine and motherboard identifiers to the
 * shared contact details.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    public class FlowHomeAskOnPremiseDemoLicenseKeyRequest : FlowHomeAskDemoLicenseKeyRequest
    {
        public FlowHomeAskOnPremiseDemoLicenseKeyRequest()
        {
            Version = 1;
        }

        public string DomainName { get; set; }
        public string MachineName { get; set; }
        public string MotherBoardId { get; set; }
    }
}
