/*
 * Demo license key request for an Azure-hosted install, identified by AzureId instead of machine
 * details.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    public class FlowHomeAskAzureDemoLicenseKeyRequest : FlowHomeAskDemoLicenseKeyRequest
    {

        public FlowHomeAskAzureDemoLicenseKeyRequest()
        {
            Version = 1;
        }

        public string AzureId { get; set; }
    }
}
