/*
 * Version 1 response that answers the registration query with a single IsRegistered flag.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Authenticator
{
	public class FlowHomeIsCustomerRegisteredResponse : BcObject
	{
		public FlowHomeIsCustomerRegisteredResponse()
		{
			Version = 1;
		}

		public bool IsRegistered { get; set; }
	}
}
