/*
 * Abstract base for demo license key requests, holding the contact details shared by the Azure and
 * on-premise variants.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Flow
{
    public abstract class FlowHomeAskDemoLicenseKeyRequest : FlowHomeRequest
    { 
        public string CompanyName { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string LicenseKeyReceiverEmail { get; set; }

    }
}
