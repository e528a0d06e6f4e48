/*
 * Request that asks whether the customer behind a license key is registered. The constructor sets
 * Version 1.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Authenticator
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowHomeIsCustomerRegisteredRequest : FlowHomeRequest
    {
        public FlowHomeIsCustomerRegisteredRequest()
        {
            Version = 1;
        }

        public string LicenseKey { get; set; }
    }
}
