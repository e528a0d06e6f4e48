/*
 * Base for replies. It adds a general failure flag, a separate flag for failed client
 * authentication, and an error text to MessageBase's fields.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared
{
	[DataContract(Namespace = Constants.Namespaces.ServiceNamespace, IsReference = true)]
	public abstract class ResponseMessageBase : MessageBase
	{
		[DataMember]
		public bool HasFailed { get; set; }
		[DataMember]
		public bool ClientAuthenticationFailed { get; set; }
		[DataMember]
		public string ErrorMessage { get; set; }
	}
}
