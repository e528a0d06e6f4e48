/*
 * Abstract base for the Azure and on-premise demo key requests, holding the company, contact and
 * receiver e-mail fields; it sets no Version itself.
 */
namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public abstract class FlowHomeAskDemoLicenseKeyRequest : FlowHomeRequest
    {
        public string CompanyName { get; set; }

        public string ContactName { get; set; }

        public string ContactEmail { get; set; }

        public string LicenseKeyReceiverEmail { get; set; }
    }
}
