/*
 * Version 1 request that asks whether the customer behind the given license key is registered.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Authenticator
{
	public class FlowHomeIsCustomerRegisteredRequest : FlowHomeRequest
	{
		public FlowHomeIsCustomerRegisteredRequest()
		{
			Version = 1;

		}

		public string LicenseKey { get; set; }
	}
}
